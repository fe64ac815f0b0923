/*
 * These tests check the local web server, the frame filters, sharpening and the database version
 * store, all with files in a folder of their own. xUnit builds a new instance for each test, so
 * each test gets a fresh temp folder from the constructor, and Dispose removes that folder
 * afterwards. The web server test asks FreePort for a port first, starts the server on that
 * folder, and reads pages through Get. It stops the server in a finally block and then checks that
 * no connection is accepted any more. The image tests use small bitmaps filled with flat colours,
 * so the result at a single pixel shows a filter's effect.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CyreRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003's own classes that load without Globals: the local web server, the frame filters and
    /// the database version store.
    /// </summary>
    public class CoreClassesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "coreclasses_" + Guid.NewGuid().ToString("N"));

        public CoreClassesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so that a file still held open cannot turn a passing
            // test into a failure.
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>
        /// Listening on port 0 makes the system pick an unused loopback port. The listener is
        /// closed again at once, so only the number is handed on.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// GetResponse throws a WebException for replies such as 404, so the filter below turns
        /// those replies back into their status code. A failure with no reply at all, such as a
        /// refused connection, is not caught and reaches the caller.
        /// </summary>
        private static HttpStatusCode Get(string url, out string body, out string contentType)
        {
            body = null;
            contentType = null;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                    contentType = response.ContentType;
                    return response.StatusCode;
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse error)
            {
                return error.StatusCode;
            }
        }

        [Fact]
        public void SimpleHTTPServer_ServesTheFolderUntilStopped()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "Stone 1"));
            File.WriteAllText(Path.Combine(_dir, "Stone 1", "scanresult.html"), "<html>stone</html>");
            int port = FreePort();

            SimpleHTTPServer server = new SimpleHTTPServer(_dir, port);
            try
            {
                string body, type;
                // "Stone%201" is the encoded space, so the server must decode the path to find the
                // folder "Stone 1".
                Assert.Equal(HttpStatusCode.OK, Get("http://127.0.0.1:" + port + "/Stone%201/scanresult.html", out body, out type));
                Assert.Equal("<html>stone</html>", body);
                Assert.Equal("text/html", type);
                // A folder gives its scan page; a missing file is 404.
                Assert.Equal(HttpStatusCode.OK, Get("http://127.0.0.1:" + port + "/Stone%201/", out body, out type));
                Assert.Equal("<html>stone</html>", body);
                Assert.Equal(HttpStatusCode.NotFound, Get("http://127.0.0.1:" + port + "/Stone%201/video.mp4", out body, out type));
            }
            finally
            {
                // Stop runs even when an assertion fails, so the port and listener are not left
                // open for later tests.
                server.Stop();
            }
            // After Stop the connection is refused, which gives a WebException without a Response.
            // Get does not catch that, so it is thrown here.
            Assert.ThrowsAny<WebException>(() =>
            {
                string body, type;
                Get("http://127.0.0.1:" + port + "/Stone%201/scanresult.html", out body, out type);
            });
        }

        [Fact]
        public void ImageProcessor_FiltersFrames()
        {
            // The whole 8x6 frame has one colour, so pixel (3,3) stands for every pixel of each
            // result.
            using (Bitmap frame = new Bitmap(8, 6))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.FromArgb(180, 100, 100));
                }
                // Judging by the assertions, the four numbers act as saturation, hue turn in
                // degrees, brightness and contrast. Saturation 0 gives grey, 120 turns the hue,
                // contrast 0 flattens and brightness 1 whitens.
                using (Bitmap grey = ImageProcessor.ApplyFiltersStatic(frame, 0f, 0f, 0f, 1f))
                using (Bitmap hue = ImageProcessor.ApplyFiltersStatic(frame, 1f, 120f, 0f, 1f))
                using (Bitmap flat = ImageProcessor.ApplyFiltersStatic(frame, 1f, 0f, 0f, 0f))
                using (Bitmap bright = ImageProcessor.ApplyFiltersStatic(frame, 1f, 0f, 1f, 1f))
                {
                    Color gr = grey.GetPixel(3, 3);
                    // A difference of up to 2 between channels allows for rounding in the grey
                    // conversion.
                    Assert.True(Math.Abs(gr.R - gr.G) <= 2 && Math.Abs(gr.G - gr.B) <= 2);
                    // Red turned by 120 degrees becomes mainly green.
                    Color h = hue.GetPixel(3, 3);
                    Assert.True(h.G > h.R && h.G > h.B);
                    // Contrast 0 gives mid grey, brightness 1 full white.
                    Assert.InRange(flat.GetPixel(3, 3).R, 126, 129);
                    Assert.Equal(Color.White.ToArgb(), bright.GetPixel(3, 3).ToArgb());
                }
            }
        }

        [Fact]
        public void ImageProcessor_SharpenKeepsFlatAreasAndRaisesEdges()
        {
            // The left half is grey 100 and x from 6 on is grey 160, so the vertical edge lies
            // between columns 5 and 6.
            using (Bitmap frame = new Bitmap(12, 12))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.FromArgb(100, 100, 100));
                    g.FillRectangle(new SolidBrush(Color.FromArgb(160, 160, 160)), 6, 0, 6, 12);
                }
                using (Bitmap sharp = ImageProcessor.Sharpen(frame, 0.5))
                {
                    // Pixels 3 or more columns away from the edge keep their value at strength
                    // 0.5, so flat areas are unchanged.
                    Assert.Equal(100, sharp.GetPixel(2, 6).R);
                    Assert.Equal(160, sharp.GetPixel(9, 6).R);
                    // Next to the edge the dark side gets darker and the light side lighter.
                    Assert.True(sharp.GetPixel(5, 6).R < 100);
                    Assert.True(sharp.GetPixel(6, 6).R > 160);
                    // The 2-pixel border is left as it was.
                    Assert.Equal(100, sharp.GetPixel(5, 0).R);
                }
            }
        }

        [Fact]
        public void DatabaseVersionManager_StoresOneVersionPerDatabase()
        {
            // The database file lives in the test folder, so each test starts with no version
            // stored.
            string db = Path.Combine(_dir, "NewData.db");
            DatabaseVersionManager manager = new DatabaseVersionManager(db);

            // A database that has never been given a version reads as 0.
            Assert.Equal(0, manager.GetVersion());
            manager.SetVersion(2);
            // A second manager on the same file reads 2, so the version is stored in the database,
            // not only in the object.
            Assert.Equal(2, new DatabaseVersionManager(db).GetVersion());
            manager.SetVersion(3);
            Assert.Equal(3, manager.GetVersion());
        }
    }
}
