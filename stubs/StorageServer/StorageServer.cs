// Stand-in Firebase Storage server: serves the files <folder>/<bucket>/<object> on
// 127.0.0.1:<port> through the REST paths the app's Firebase.Storage replacement asks for:
//   GET /v0/b/<bucket>/o/<escaped object>                          JSON metadata, or 404
//   GET /v0/b/<bucket>/o/<escaped object>?alt=media&token=<token>  the file's bytes, or 403
// Usage: dotnet run --project stubs/StorageServer -- <folder> <port>
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace WatchFace.StorageServer
{
    public static class StorageServer
    {
        public static void Main(string[] args)
        {
            Start(args[0], int.Parse(args[1]));
            Console.WriteLine($"serving {args[0]} on 127.0.0.1:{args[1]}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts serving the folder in the background; stop the listener to end it.
        /// </summary>
        public static HttpListener Start(string folder, int port)
        {
            var tokens = new ConcurrentDictionary<string, string>();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    try
                    {
                        Serve(folder, tokens, context);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                    context.Response.Close();
                }
            });
            return listener;
        }

        private static void Serve(string folder, ConcurrentDictionary<string, string> tokens, HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var parts = request.RawUrl.Split('?')[0].Split('/');
            // "", "v0", "b", bucket, "o", object
            if (parts.Length != 6 || parts[1] != "v0" || parts[2] != "b" || parts[4] != "o")
            {
                response.StatusCode = 404;
                return;
            }
            var bucket = Uri.UnescapeDataString(parts[3]);
            var name = Uri.UnescapeDataString(parts[5]);
            var path = Path.Combine(folder, bucket, name);
            if (!File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            // Unlike Firebase Storage, which keeps an object's token in its stored metadata, this
            // stub makes a GUID on the first request for a path and keeps it in memory until the
            // server stops.
            var token = tokens.GetOrAdd(path, _ => Guid.NewGuid().ToString());
            if (request.QueryString["alt"] == "media")
            {
                if (request.QueryString["token"] != token)
                {
                    response.StatusCode = 403;
                    return;
                }
                // The bytes are sent with no Content-Type, unlike Firebase Storage, which sends
                // the object's stored content type.
                var bytes = File.ReadAllBytes(path);
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes);
                return;
            }
            var metadata = JsonSerializer.SerializeToUtf8Bytes(new
            {
                name,
                bucket,
                size = new FileInfo(path).Length.ToString(),
                downloadTokens = token,
            });
            response.ContentType = "application/json";
            response.ContentLength64 = metadata.Length;
            response.OutputStream.Write(metadata);
        }
    }
}
