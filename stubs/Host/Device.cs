// Stand-ins for the device services the pages ask DependencyService for: ads, the share sheet, and
// the live wallpaper with the app's storage. They print what a phone would show.
using System;
using System.IO;
using System.Threading.Tasks;

namespace WatchFace.Host
{
    public class AdmobInterstitial : IAdmobInterstitial
    {
        private readonly TextWriter output;

        public AdmobInterstitial(TextWriter output)
        {
            this.output = output;
        }

        public void Show(string adUnit) => output.WriteLine("ad: " + adUnit);
    }

    public class Share : IShare
    {
        private readonly TextWriter output;

        public Share(TextWriter output)
        {
            this.output = output;
        }

        public Task Show(string title, string message, string filePath)
        {
            output.WriteLine($"share: {title} | {message} | {filePath}");
            return Task.CompletedTask;
        }
    }

    public class StartLive : IStartLive
    {
        private readonly TextWriter output;

        public StartLive(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// Whether the device can set a live wallpaper.
        /// </summary>
        public bool Supported { get; set; } = true;

        /// <summary>
        /// The app's data folder: WatchFace under the user's local application data.
        /// </summary>
        public static string DataFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "WatchFace");

        public bool start(string index)
        {
            if (!Supported)
            {
                return false;
            }
            output.WriteLine("live wallpaper: " + index);
            return true;
        }

        public Task<string> openFile() => Task.FromResult<string>(null);

        public string setFilePath(string fileName)
        {
            Directory.CreateDirectory(DataFolder);
            return Path.Combine(DataFolder, fileName);
        }

        public bool checkFileExists(string fileName) => File.Exists(Path.Combine(DataFolder, fileName));
    }
}
