/*
 * The constructor binds an HttpListener to the given port for any host name and, if that succeeds,
 * hands it to a background thread that answers requests one at a time. Each URL path is mapped to
 * a file under the root folder. A folder is answered with its scanresult.html, and a path outside
 * the root or a missing file gets 404. Stop closes the listener and clears the field, which ends
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace CyreRel
{
    /// <summary>
    /// Serves the files of one folder (the local scans) over HTTP. It starts listening when it is
    /// created and keeps serving until Stop.
    /// </summary>
    public class SimpleHTTPServer
    {
        /// <summary>
        /// Matched by extension ignoring case, so ".JPG" gives image/jpeg; any extension not listed
        /// is sent as application/octet-stream.
        /// </summary>
        private static readonly Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".css", "text/css" },
            { ".js", "application/javascript" },
            { ".json", "application/json" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".bmp", "image/bmp" },
            { ".ico", "image/x-icon" },
            { ".svg", "image/svg+xml" },
            { ".mp4", "video/mp4" },
            { ".pdf", "application/pdf" },
            { ".ttf", "font/ttf" },
            { ".woff", "font/woff" },
            { ".txt", "text/plain" }
        };

        private readonly string _rootDirectory;
        /// <summary>
        /// Holds the listener only while serving; Listen compares its own reference to this field,
        /// so clearing it ends the loop.
        /// </summary>
        private HttpListener _listener;
        private readonly int _port;
        private Thread _serverThread;

        public SimpleHTTPServer(string path, int port)
        {
            _rootDirectory = path;
            _port = port;
            try
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add("http://*:" + _port + "/");
                _listener.Start();
                Utils.LogInfo("SimpleHTTPServer: serving " + _rootDirectory + " on port " + _port);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("SimpleHTTPServer: *** EXCEPTION! *** failed to start on port " + _port + " | Exception details: " + ex);
                // After a failed start there is no listener and no thread, and Stop still works
                // because it null-checks.
                _listener = null;
                return;
            }
            // A background thread does not keep the process alive, so the program can exit without
            // calling Stop.
            _serverThread = new Thread(Listen) { IsBackground = true };
            // The listener goes in as thread state so the loop keeps its own reference and can
            // tell when Stop has cleared the field.
            _serverThread.Start(_listener);
        }

        public void Stop()
        {
            try
            {
                // Closing makes a blocked GetContext in Listen throw, which lets the loop re-check
                // its condition.
                _listener?.Close();
            }
            catch (Exception ex)
            {
                Utils.LogInfo("SimpleHTTPServer/Stop: *** EXCEPTION! *** | Exception details: " + ex);
            }
            _listener = null;
        }

        private void Listen(object state)
        {
            HttpListener listener = (HttpListener)state;
            // Stop clears _listener: Mono's HttpListener still says IsListening after Close.
            while (listener.IsListening && _listener == listener)
            {
                try
                {
                    // Requests are handled on this one thread, so a long file transfer delays the
                    // next request.
                    Process(listener.GetContext());
                }
                catch (Exception)
                {
                    // GetContext throws once Stop closes the listener.
                }
            }
        }

        private void Process(HttpListenerContext context)
        {
            try
            {
                // The leading slash is trimmed because Path.Combine would otherwise treat the name
                // as rooted and drop the root folder; for example, /abc/1.jpg under C:\scans
                // becomes C:\scans\abc\1.jpg, with any ".." resolved by GetFullPath.
                string filename = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                string filePath = Path.GetFullPath(Path.Combine(_rootDirectory, filename));
                if (Directory.Exists(filePath))
                {
                    // A request for a folder, including / for the root itself, gets that folder's
                    // scanresult.html.
                    filePath = Path.Combine(filePath, "scanresult.html");
                }

                // The resolved path must begin with the full root path and name an existing file;
                // otherwise the reply is 404 with an empty body.
                if (!filePath.StartsWith(Path.GetFullPath(_rootDirectory)) || !File.Exists(filePath))
                {
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                }
                else
                {
                    // FileShare.ReadWrite lets a file be read while another process still has it
                    // open for writing.
                    using (Stream input = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        string mime;
                        context.Response.ContentType = _mimeTypes.TryGetValue(Path.GetExtension(filePath), out mime) ? mime : "application/octet-stream";
                        context.Response.ContentLength64 = input.Length;
                        context.Response.AddHeader("Last-Modified", File.GetLastWriteTime(filePath).ToString("r"));
                        context.Response.StatusCode = (int)HttpStatusCode.OK;
                        input.CopyTo(context.Response.OutputStream);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged; the code still goes on to close the response below.
                Utils.LogInfo("SimpleHTTPServer/Process: *** EXCEPTION! *** | Exception details: " + ex);
            }
            // Closing the output stream ends the response, whether it was 200, 404 or a failed
            // request.
            context.Response.OutputStream.Close();
        }
    }
}
