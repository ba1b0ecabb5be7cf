using System;
using System.IO;
using System.Linq;
using WatchFace.Host;
using Xamarin.Forms;
using Xunit;

// The tests share Xamarin.Forms' static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WatchFace.Tests
{
    public class AppTests
    {
        private const string ProAlert = "alert:  | This feature is available on pro version | Ok";

        /// <summary>
        /// Starts the app in the host stand-in with a new data folder, types the commands and
        /// returns what the host printed, a line each.
        /// </summary>
        public static string[] Run(string commands, Action<Phone> setup = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            // Firebase Storage is never asked for over the network: a port here with no server.
            var unused = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            unused.Start();
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_EMULATOR_HOST", unused.LocalEndpoint.ToString());
            unused.Stop();
            var output = new StringWriter();
            var phone = new Phone(output);
            setup?.Invoke(phone);
            phone.Run(new StringReader(commands));
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void StartShowsTheFourTabsAndTheirInterstitials()
        {
            Phone phone = null;
            var output = Run("", p => phone = p);

            var tabs = (TabbedPage)phone.App.MainPage;
            Assert.Equal(new[] { "Free", "Premium", "Upload", "Settings" }, tabs.Children.Select(p => p.Title));
            Assert.Equal(new[] { "ad: ca-app-pub-0000000000000000/0000000000", "ad: YOUR_ADMOB_INTERSTITIAL_UNIT_ID" }, output);
        }

        [Fact]
        public void FreeEntryStartsAtOnceOrSaysNotSupported()
        {
            Assert.Contains("live wallpaper: 3", Run("select 3"));

            var output = Run("select 3", phone => phone.LiveWallpaper.Supported = false);
            Assert.Equal("alert: Not supported | This app is not supported in this device | Ok", output.Last());
            Assert.DoesNotContain(output, line => line.StartsWith("live wallpaper"));
        }

        [Fact]
        public void FreePrivacyPolicyOpensItsPage()
        {
            Assert.Equal("open: https://apps.example/hd-live-wallpapers", Run("tap Privacy Policy").Last());
        }

        [Fact]
        public void PremiumEntriesPointToThePaidApp()
        {
            var output = Run("tab Premium\nselect 50\ntap img1");

            var store = "open: https://play.google.com/store/apps/details?id=com.Wallpaper.dalrevio.paid";
            Assert.Equal(new[] { ProAlert, store, ProAlert, store }, output.SkipWhile(line => line != ProAlert));
        }

        [Fact]
        public void UploadPointsToThePaidApp()
        {
            var output = Run("tab Upload\ntap Upload");

            Assert.Equal(new[] { ProAlert, "open: https://play.google.com/store/apps/details?id=com.example.wallpaper.paid" }, output.Skip(2));
        }

        [Fact]
        public void SettingsRateShareMoreAppsAndPrivacyPolicy()
        {
            var output = Run("tab Settings\ntap rate1.png\ntap rate2.png\ntap rate3.png\ntap Privacy Policy");

            Assert.Equal(new[]
            {
                "open: https://play.google.com/store/apps/details?id=com.example.livewallpapers",
                "share: Live Wallpapers | Hi This app is really awesome contains lot of interesting Live wallpapers.I hope you will enjoy https://play.google.com/store/apps/details?id=com.example.livewallpapers | ",
                "open: https://play.google.com/store/apps/developer?id=Example+Studio",
                "open: https://apps.example/live-wallpapers",
            }, output.Skip(2));
        }
    }
}
