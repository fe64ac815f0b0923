/*
 * These tests run the update checker and the updater's Main against an HTTP listener on a free
 * loopback port, which serves files from a temporary "served" folder while an "app" folder plays
 * the installed program. Each test writes the update list, and the zip and config where needed,
 * through ServeList and WriteConfig. RunMain then executes the updater assembly in a separate
 * AppDomain whose base folder and config file are the app folder. A DialogCloser created in that
 * domain records the caption of any visible form and closes it. Dispose closes the listener, which
 * ends the serving loop, and deletes the whole temp tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using DiaCamAutoUpdate;
using DiaCamAutoupdater;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The updater against an update list served on 127.0.0.1 by the test itself.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// The random name gives each test instance its own root, since xUnit builds a new class
        /// instance for every test.
        /// </summary>
        private readonly String root = Path.Combine(Path.GetTempPath(), "UpdaterTests_" + Path.GetRandomFileName());
        private readonly String served;
        private readonly String app;
        private readonly HttpListener listener = new HttpListener();
        private readonly String baseUrl;

        public UpdaterTests()
        {
            served = Directory.CreateDirectory(Path.Combine(root, "served")).FullName;
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            // HttpListener prefixes must end with '/', so the trailing slash is required here.
            baseUrl = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once Dispose closes the listener, and returning here ends
                    // the background loop.
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    // The URL path maps onto the served folder, so "/updates.xml" reads
                    // served/updates.xml; any path without a file gets 404.
                    String file = Path.Combine(served, ctx.Request.Url.AbsolutePath.TrimStart('/'));
                    if (File.Exists(file))
                        ctx.Response.OutputStream.Write(File.ReadAllBytes(file), 0, (int)new FileInfo(file).Length);
                    else
                        ctx.Response.StatusCode = 404;
                    // Closing the response is what sends it, whether it carries a body or a 404.
                    ctx.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port, which is released again at once so
        /// the caller can take it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// This overwrites updates.xml, so a later call in the same test replaces the list the
        /// updater reads next.
        /// </summary>
        private String ServeList(String files)
        {
            File.WriteAllText(Path.Combine(served, "updates.xml"), "<updates>" + files + "</updates>");
            return baseUrl + "updates.xml";
        }

        [Fact]
        public void CheckForUpdate_OnlyANewerListedVersionIsAnUpdate()
        {
            String url = ServeList("<file path=\"DiaCam.zip\" lastver=\"2.1.0\"/>");
            // 2.0.9 is lower than the listed 2.1.0, so it counts as an update; an equal version
            // does not.
            Assert.True(Checker.CheckForUpdate(url, new Version("2.0.9")));
            Assert.False(Checker.CheckForUpdate(url, new Version("2.1.0")));
        }

        [Fact]
        public void CheckForUpdate_ListUnreachable_NoUpdate()
        {
            // Nothing listens on a freshly freed port, so the request fails, parsing yields null
            // and the check reports no update.
            String url = "http://127.0.0.1:" + FreePort() + "/updates.xml";
            Assert.Null(AutoUpdater.ParseRemoteXml(url));
            Assert.False(Checker.CheckForUpdate(url, new Version("1.0")));
        }

        [Fact]
        public void Main_UpdatesOnlyToANewerVersion()
        {
            using (ZipArchive zip = ZipFile.Open(Path.Combine(served, "DiaCam.zip"), ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("lib/new.txt").Open())) w.Write("v2");
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("DiaCamAutoUpdate.exe").Open())) w.Write("updater v2");
            }
            WriteConfig(ServeList("<file path=\"DiaCam.zip\" lastver=\"1.0.0\"/>"));
            // The listed 1.0.0 equals the configured installedVersion, so nothing is extracted,
            // the main program is not started and no dialog appears.
            Assert.Null(RunMain());
            Assert.False(File.Exists(Path.Combine(app, "lib", "new.txt")));
            Assert.False(File.Exists(Path.Combine(app, "started.txt")));

            // Only the list changes; 2.1.0 is newer than the configured 1.0.0, so this run
            // updates.
            ServeList("<file path=\"DiaCam.zip\" lastver=\"2.1.0\"/>");
            Assert.Null(RunMain());
            Assert.Equal("v2", File.ReadAllText(Path.Combine(app, "lib", "new.txt")));
            // The updater's own executable is not written into the app folder; it ends up as the
            // only entry of autoupdater.zip.
            Assert.False(File.Exists(Path.Combine(app, "DiaCamAutoUpdate.exe")));
            using (ZipArchive own = ZipFile.OpenRead(Path.Combine(app, "autoupdater.zip")))
                Assert.Equal(new[] { "DiaCamAutoUpdate.exe" }, own.Entries.Select(e => e.FullName));
            // After a successful update, installedVersion in the config is rewritten to the listed
            // version.
            Assert.Equal("2.1.0", XDocument.Load(Path.Combine(app, "DiaCamAutoUpdate.exe.config")).Descendants("add")
                .Single(e => (String)e.Attribute("key") == "installedVersion").Attribute("value").Value);
            // the configured main program is started in the program folder
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(app, "started.txt")); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(app, "started.txt")));
        }

        [Fact]
        public void Main_FailedDownloadShowsTheError()
        {
            // The url attribute points at a file the listener answers with 404, so the download
            // fails.
            WriteConfig(ServeList("<file path=\"DiaCam.zip\" lastver=\"2.1.0\" url=\"" + baseUrl + "missing.zip\"/>"));
            // The error dialog's caption comes back from RunMain, and the installed version below
            // stays at 1.0.0.
            Assert.Equal("DiaCam Update", RunMain());
            Assert.False(File.Exists(Path.Combine(app, "started.txt")));
            Assert.Equal("1.0.0", XDocument.Load(Path.Combine(app, "DiaCamAutoUpdate.exe.config")).Descendants("add")
                .Single(e => (String)e.Attribute("key") == "installedVersion").Attribute("value").Value);
        }

        private void WriteConfig(String updateServer)
        {
            // The config names the list URL, the script to start as the main program, and the
            // installed version 1.0.0.
            File.WriteAllText(Path.Combine(app, "DiaCamAutoUpdate.exe.config"), "<configuration><appSettings>"
                + "<add key=\"updateServer\" value=\"" + updateServer + "\"/><add key=\"mainExe\" value=\"main.sh\"/>"
                + "<add key=\"installedVersion\" value=\"1.0.0\"/></appSettings></configuration>");
            File.WriteAllText(Path.Combine(app, "main.sh"), "#!/bin/sh\necho started > started.txt\n");
            // chmod makes the script executable; this setup and RunMain rely on Unix tools (chmod,
            // true, sh).
            Process.Start("chmod", "+x \"" + Path.Combine(app, "main.sh") + "\"").WaitForExit();
        }

        /// <summary>
        /// Runs the updater's Main as the main programs start it ("pid auto", the pid of a program that
        /// has already exited) in an AppDomain whose folder and config are the temp app folder.
        /// Returns the caption of a dialog it showed (closed at once), or null.
        /// </summary>
        private String RunMain()
        {
            // "true" exits at once, which gives the pid of a program that is no longer running.
            Process exited = Process.Start("true");
            exited.WaitForExit();
            AppDomain domain = AppDomain.CreateDomain("updater", null, new AppDomainSetup
            {
                ApplicationBase = app,
                ConfigurationFile = Path.Combine(app, "DiaCamAutoUpdate.exe.config")
            });
            try
            {
                // The closer is built inside the new domain and derives from MarshalByRefObject,
                // so the test holds a proxy while its thread reads that domain's
                // Application.OpenForms.
                DialogCloser closer = (DialogCloser)domain.CreateInstanceFromAndUnwrap(typeof(DialogCloser).Assembly.Location, typeof(DialogCloser).FullName);
                closer.Start();
                // ExecuteAssembly runs the updater's Main synchronously with the arguments pid and
                // "auto".
                domain.ExecuteAssembly(typeof(AutoUpdater).Assembly.Location, new[] { exited.Id.ToString(), "auto" });
                return closer.Stop();
            }
            finally
            {
                // Unloading in finally removes the domain even when Main throws.
                AppDomain.Unload(domain);
            }
        }

        public class DialogCloser : MarshalByRefObject
        {
            /// <summary>
            /// Both flags are volatile because the polling thread and the calling thread each read
            /// what the other writes.
            /// </summary>
            private volatile bool stop;
            private volatile String caption;
            private Thread thread;

            public void Start()
            {
                thread = new Thread(() =>
                {
                    while (!stop)
                    {
                        // The poll takes the first visible form that has a window handle, checking
                        // every 100 ms.
                        Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
                        if (shown != null)
                        {
                            caption = shown.Text;
                            // BeginInvoke closes the form on its own UI thread, not on the polling
                            // thread.
                            shown.BeginInvoke((Action)shown.Close);
                        }
                        Thread.Sleep(100);
                    }
                }) { IsBackground = true };
                thread.Start();
            }

            public String Stop()
            {
                stop = true;
                // Join waits until the loop has ended, so the returned caption is final; if
                // several dialogs appeared, the last one's caption wins.
                thread.Join();
                return caption;
            }
        }
    }
}
