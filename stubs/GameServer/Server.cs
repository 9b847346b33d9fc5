// Stand-in for the game's servers: answers each path from a file under data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// An HttpListener on a free loopback port. "/a/b" is answered with data/a/b.json, else data/a/b
    /// as is (images), else 404 with an empty body. Where a form field's value names a file
    /// data/a/b/&lt;value&gt;.json, that file answers instead; the first such field in form order wins.
    /// </summary>
    public class Server
    {
        private readonly string dataDir;
        private HttpListener listener;

        /// <summary>One line per request: path, form fields and the answering file; null is silent.</summary>
        public Action<string> Log;

        public Server(string dataDir)
        {
            this.dataDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataDir));
        }

        /// <summary>Starts answering and returns the base address, "http://127.0.0.1:&lt;port&gt;".</summary>
        public string Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                string address = "http://127.0.0.1:" + port;
                var candidate = new HttpListener();
                candidate.Prefixes.Add(address + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    candidate.Close();
                    continue; // the port was taken in between
                }
                listener = candidate;
                new Thread(() => Listen(candidate)) { IsBackground = true, Name = "GameServer" }.Start();
                return address;
            }
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private void Listen(HttpListener current)
        {
            while (current.IsListening)
            {
                try
                {
                    var context = current.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
                catch (Exception)
                {
                    return; // stopped
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.RawUrl.Split('?')[0]).TrimStart('/');
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var fields = new List<KeyValuePair<string, string>>();
                var line = new StringBuilder(path);
                foreach (string pair in body.Split('&'))
                {
                    string[] parts = pair.Split('=', 2);
                    string key = Decode(parts[0]).Trim('\0');
                    if (key.Length > 0)
                    {
                        fields.Add(new KeyValuePair<string, string>(key, parts.Length > 1 ? Decode(parts[1]) : string.Empty));
                        line.Append(' ').Append(key).Append('=').Append(fields[fields.Count - 1].Value);
                    }
                }

                string file = null;
                foreach (var field in fields)
                {
                    string value = field.Value;
                    bool plainName = value.Length > 0 && value != ".." && value.IndexOfAny(new[] { '/', '\\', '\0' }) < 0;
                    if (plainName && (file = Existing(Path.Combine(path, value + ".json"))) != null)
                    {
                        break; // the first field in form order that names a file wins
                    }
                }
                file = file ?? Existing(path + ".json") ?? Existing(path);
                if (Log != null)
                {
                    Log(line.Append(" -> ").Append(file == null ? "404" : Path.GetRelativePath(dataDir, file)).ToString());
                }

                if (file == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    response.ContentType = extension == ".json" ? "application/json"
                        : extension == ".png" ? "image/png"
                        : extension == ".jpg" || extension == ".jpeg" ? "image/jpeg"
                        : "application/octet-stream";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception)
            {
                response.Abort(); // the client went away, or the file could not be read
            }
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>The full path of data/&lt;relative&gt; when it is a file under data/, else null.</summary>
        private string Existing(string relative)
        {
            string full = Path.GetFullPath(Path.Combine(dataDir, relative));
            bool inside = full.StartsWith(dataDir + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            return inside && File.Exists(full) ? full : null;
        }
    }
}
