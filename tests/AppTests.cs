/*
 * Drives the app through the Phone host with typed commands and checks the lines the host prints.
 * The tests cover the four tab titles with the two start-up interstitials, the Free tab's list and
 * privacy link, the pro alert that the Premium and Upload tabs show before opening the paid app's
 * store page, and the Settings tab's rate, share, more-apps and privacy taps. Run builds a new
 * Phone and App for every call and runs any setup before the first command.
 */
using System.Linq;
using WatchFace.Host;
using Xunit;

namespace WatchFace.Tests
{
    public class AppTests : AppTest
    {
        /// <summary>
        /// The alert has an empty title, so the line has two spaces after "alert:". Its accept
        /// button is Ok, so ShowAlert prints Ok and answers true.
        /// </summary>
        private const string ProAlert = "alert:  | This feature is available on pro version | Ok";

        [Fact]
        public void StartShowsTheFourTabsAndTheirInterstitials()
        {
            Phone phone = null;
            // An empty command list still builds the app, so the output holds only what start-up
            // printed.
            var output = Run("", (p, _) => phone = p);

            Assert.Equal(new[] { "Free", "Premium", "Upload", "Settings" }, phone.Tabs.Children.Select(p => p.Title));
            Assert.Equal(new[] { "ad: ca-app-pub-0000000000000000/0000000000", "ad: YOUR_ADMOB_INTERSTITIAL_UNIT_ID" }, output);
        }

        [Fact]
        public void FreeEntryStartsAtOnceOrSaysNotSupported()
        {
            // Supported defaults to true, so selecting entry 3 reaches StartLive.start and prints
            // its index.
            Assert.Contains("live wallpaper: 3", Run("select 3"));

            // The setup runs after the Phone is built but before the commands, so the flag is
            // already false when "select 3" runs.
            var output = Run("select 3", (phone, _) => phone.LiveWallpaper.Supported = false);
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
            // Skip(2) drops the two start-up ad lines. Selecting entry 50 and tapping img1 each
            // give the pro alert and then the store link, which makes four lines.
            var output = Run("tab Premium\nselect 50\ntap img1");

            var store = "open: https://play.google.com/store/apps/details?id=com.Wallpaper.dalrevio.paid";
            Assert.Equal(new[] { ProAlert, store, ProAlert, store }, output.Skip(2));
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
            // The three rate images give, in order, the store page, the share sheet with an empty
            // file path, and the developer page.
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
