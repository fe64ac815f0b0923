/*
 * These tests run FtpService against a real FTP server. Each test starts pyftpdlib through python3
 * on a free loopback port, serving a fresh, writable server folder to one user. The constructor
 * returns only once that port accepts a TCP connection, so a test never talks to a server that is
 * still starting. Local files are written under a "local" subfolder of the test folder, uploaded,
 * checked for on the server and downloaded again. Dispose kills the server and deletes the whole
 * test folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyreRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003's FtpService (the constructor with explicit settings, which reads no Globals) against an
    /// FTP server on 127.0.0.1 that each test starts (Debian's python3-pyftpdlib) and stops.
    /// </summary>
    public class FtpServiceTests : IDisposable
    {
        /// <summary>
        /// The same name and password are given both to the server command line and to FtpService.
        /// </summary>
        private const string User = "diacam";
        private const string Password = "secret";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ftptest_" + Guid.NewGuid().ToString("N"));
        private readonly string _serverRoot;
        private readonly Process _server;
        private readonly int _port;

        public FtpServiceTests()
        {
            _serverRoot = Path.Combine(_dir, "server");
            Directory.CreateDirectory(_serverRoot);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // -w gives the user write access, -d sets the served folder, and -u with -P set the
            // only login.
            _server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + _port + " -w -d \"" + _serverRoot + "\" -u " + User + " -P " + Password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Both outputs are read asynchronously into empty handlers so that full pipe buffers
            // cannot block the server.
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            // The loop makes up to 100 tries, 100 ms apart, so the server has about 10 seconds to
            // start listening.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", _port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("FTP server did not start on port " + _port);
        }

        public void Dispose()
        {
            // WaitForExit after Kill lets the server release its files before the folder is
            // deleted.
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Missing parent folders are created first, so a relative path like
        /// "Stone_2/zoom/frame_001.jpg" can be written straight away.
        /// </summary>
        private string LocalFile(string relativePath, string content)
        {
            string path = Path.Combine(_dir, "local", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void UploadFileAndFoldersRoundTrip()
        {
            FtpService ftp = new FtpService("FTP", "", "127.0.0.1", User, Password, _port);

            string page = LocalFile("scanresult.html", "<html>stone</html>");
            // The remote folder "scans/Stone_1" does not exist yet, and the test still expects the
            // upload to succeed.
            Assert.True(ftp.UploadFile("scans/Stone_1", page));
            Assert.True(ftp.IsFileExists("scans/Stone_1", "scanresult.html"));
            Assert.False(ftp.IsFileExists("scans/Stone_1", "video.mp4"));

            LocalFile("Stone_2/frame_001.jpg", "frame 1");
            LocalFile("Stone_2/zoom/frame_001.jpg", "zoom 1");
            // The uploaded folder keeps its own name and its zoom subfolder under "scans", as the
            // next check shows.
            Assert.True(ftp.UploadFolder(Path.Combine(_dir, "local", "Stone_2"), "scans"));
            Assert.True(ftp.IsFileExists("scans/Stone_2/zoom", "frame_001.jpg"));

            string back = Path.Combine(_dir, "back");
            // The contents of Stone_2 land directly in "back", without a Stone_2 level.
            Assert.True(ftp.DownloadFolder("scans/Stone_2/", back));
            Assert.Equal("frame 1", File.ReadAllText(Path.Combine(back, "frame_001.jpg")));
            Assert.Equal("zoom 1", File.ReadAllText(Path.Combine(back, "zoom", "frame_001.jpg")));

            // The mask path Utils passes for the video of an FTP-stored scan.
            LocalFile("R1_42/cam1/cam1_normal_001.jpg", "normal 1");
            LocalFile("R1_42/cam1/cam1_zoom_001.jpg", "zoom 1");
            LocalFile("R1_42/cam1/cam1_zoom_002.jpg", "zoom 2");
            LocalFile("R1_42/cam1/thumb.jpg", "thumb");
            Assert.True(ftp.UploadFolder(Path.Combine(_dir, "local", "R1_42"), "scans"));
            string cam1 = Path.Combine(_dir, "cam1");
            // The mask cam1_*_* matches the normal file and the two zoom files but not thumb.jpg,
            // which is why 3 files are expected.
            Assert.True(ftp.DownloadFolder("scans/R1_42/cam1/cam1_*_*", cam1 + "/"));
            Assert.Equal(3, Directory.GetFiles(cam1).Length);
            Assert.Equal("zoom 2", File.ReadAllText(Path.Combine(cam1, "cam1_zoom_002.jpg")));
        }

        [Fact]
        public void WrongPasswordFailsUploadAndThrowsOnExistsCheck()
        {
            FtpService ftp = new FtpService("FTP", "", "127.0.0.1", User, "wrong", _port);
            string page = LocalFile("scanresult.html", "<html>stone</html>");

            // With a wrong password, UploadFile reports failure by returning false.
            Assert.False(ftp.UploadFile("scans/Stone_1", page));
            // Assert.Throws needs the exact type, so IsFileExists must throw a plain Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => ftp.IsFileExists("scans/Stone_1", "scanresult.html"));
            // The failed login created nothing in the server folder.
            Assert.False(Directory.Exists(Path.Combine(_serverRoot, "scans")));
        }
    }
}
