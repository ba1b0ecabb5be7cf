using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using WatchFace.Host;
using Xunit;

// The tests share Xamarin.Forms' static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WatchFace.Tests
{
    /// <summary>
    /// Each test gets a storage server on a free port of 127.0.0.1, serving a new folder, and a
    /// new data folder for the app.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Storage = Directory.CreateTempSubdirectory().FullName;
        private readonly HttpListener server;

        protected AppTest()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = StorageServer.StorageServer.Start(Storage, port);
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_EMULATOR_HOST", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        }

        public void Dispose() => server.Stop();

        /// <summary>
        /// The path of a file the app keeps in its data folder.
        /// </summary>
        protected static string AppFile(string name) => Path.Combine(StartLive.DataFolder, name);

        /// <summary>
        /// Writes the object into the served folder.
        /// </summary>
        protected void Serve(string bucket, string name, byte[] bytes)
        {
            Directory.CreateDirectory(Path.Combine(Storage, bucket));
            File.WriteAllBytes(Path.Combine(Storage, bucket, name), bytes);
        }

        /// <summary>
        /// Starts the app in the host stand-in, types the commands and returns what the host
        /// printed, a line each.
        /// </summary>
        protected static string[] Run(string commands, Action<Phone, TextWriter> setup = null)
        {
            var output = new StringWriter();
            var phone = new Phone(output);
            setup?.Invoke(phone, output);
            phone.Run(new StringReader(commands));
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
