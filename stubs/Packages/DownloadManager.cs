// Replacement for the Xam.Plugins.DownloadManager package (not served here): only the members the
// app calls, downloading over HTTP in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFile
    {
        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        IDownloadFile CreateDownloadFile(string url);

        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    public class DownloadFile : IDownloadFile
    {
        private volatile int status = (int)DownloadFileStatus.INITIALIZED;

        public DownloadFile(string url)
        {
            Url = url;
        }

        internal string Url { get; }

        public DownloadFileStatus Status
        {
            get => (DownloadFileStatus)status;
            internal set => status = (int)value;
        }
    }

    public class DownloadManagerImplementation : IDownloadManager
    {
        private static readonly HttpClient Client = new HttpClient();

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url)
        {
            return new DownloadFile(url);
        }

        /// <summary>
        /// Downloads the file's URL in the background into the path PathNameForDownloadedFile gives
        /// for it; the status goes RUNNING, then COMPLETED, or FAILED on any error.
        /// </summary>
        public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            // Unlike the package, which on Android keeps the download to Wi-Fi when
            // mobileNetworkAllowed is false, this stub ignores that argument and never sets
            // PENDING or PAUSED.
            var download = (DownloadFile)file;
            var path = PathNameForDownloadedFile(download);
            download.Status = DownloadFileStatus.RUNNING;
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await Client.GetAsync(download.Url))
                    {
                        response.EnsureSuccessStatusCode();
                        using (var output = File.Create(path))
                        {
                            await response.Content.CopyToAsync(output);
                        }
                    }
                    download.Status = DownloadFileStatus.COMPLETED;
                }
                catch (Exception)
                {
                    download.Status = DownloadFileStatus.FAILED;
                }
            });
        }
    }
}
