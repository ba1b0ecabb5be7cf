/*
 * Checks how the app fetches cloud wallpapers. The storage server from AppTest holds the objects,
 * the Firebase.Storage replacement asks it for a download URL, and the DownloadManager replacement
 * saves the file into the app's data folder. The Free tab's overlay and grid are logged on each
 * change. The tests cover a first download and then reuse of the saved file, a missing object, a
 * target that can't be written, a run with no network, the Premium tab's featured image and its
 * ad, and which download states count as still going.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace WatchFace.Tests
{
    public class DownloadTests : AppTest
    {
        /// <summary>
        /// Serve writes under this folder name, and the server maps a URL's bucket to the folder of
        /// the same name, so the app's requests only find objects put here.
        /// </summary>
        private const string Bucket = "YOUR_PROJECT_ID.appspot.com";

        /// <summary>
        /// Logs the Free tab's busy overlay (st1, act1) and grid (grd1) on each change, with
        /// whether the file is in the data folder.
        /// </summary>
        private void WatchOverlay(Host.Phone phone, TextWriter output, string fileName)
        {
            // Children[0] is the Free tab, the first of the four titles checked in AppTests.
            var free = phone.Tabs.Children[0];
            var st1 = free.FindByName<StackLayout>("st1");
            var act1 = free.FindByName<ActivityIndicator>("act1");
            var grd1 = free.FindByName<Grid>("grd1");
            // StartLive.DataFolder sits under LocalApplicationData, which .NET on Linux takes from
            // the XDG_DATA_HOME that AppTest points at a new temp folder, so each test starts with
            // an empty data folder.
            var file = AppFile(fileName);
            foreach (var element in new VisualElement[] { st1, act1, grd1 })
            {
                // Any property change on any of the three elements logs a line, so the same state
                // can appear several times. The file check reads the disk at that moment.
                element.PropertyChanged += (sender, e) => output.WriteLine(
                    $"overlay {st1.IsVisible} {act1.IsVisible} {act1.IsRunning}, grid {grd1.IsEnabled}, file {File.Exists(file)}");
            }
        }

        [Fact]
        public void CloudWallpaperIsDownloadedOnceBehindTheOverlayThenStarts()
        {
            Serve(Bucket, "1unw.gif", Encoding.ASCII.GetBytes("first"));

            // Setup runs after start-up, so only changes caused by the command are logged.
            var output = Run("select 16", (phone, log) => WatchOverlay(phone, log, "1unw.gif"));

            // The busy state: overlay and indicator shown, the indicator running, the grid
            // disabled and the file not yet written.
            Assert.Contains("overlay True True True, grid False, file False", output);
            Assert.Equal("overlay False False False, grid True, file True", output.Last(line => line.StartsWith("overlay")));
            Assert.Equal("live wallpaper: 16", output.Last(line => !line.StartsWith("overlay")));
            var local = AppFile("1unw.gif");
            Assert.Equal("first", File.ReadAllText(local));

            // The second Run finds the saved file and starts the wallpaper without downloading, so
            // the local copy still reads "first".
            Serve(Bucket, "1unw.gif", Encoding.ASCII.GetBytes("changed"));
            output = Run("select 16");

            Assert.Equal("live wallpaper: 16", output.Last());
            Assert.Equal("first", File.ReadAllText(local));
        }

        [Fact]
        public void MissingObjectOrFailedDownloadStartsNothingAndRestoresTheGrid()
        {
            var failed = "alert: Download failed | This wallpaper could not be downloaded, please try again | Ok";
            // Nothing named Dv9E.gif is served, so the metadata request gets a 404 and the Free
            // tab shows the failed alert.
            var output = Run("select 18", (phone, log) => WatchOverlay(phone, log, "Dv9E.gif"));

            Assert.Contains("overlay True True True, grid False, file False", output);
            // The overlay is hidden and the grid enabled again even though nothing was saved.
            Assert.Equal("overlay False False False, grid True, file False", output.Last());
            Assert.Contains(failed, output);
            Assert.DoesNotContain(output, line => line.StartsWith("live wallpaper"));

            // The file can't be written where the download goes.
            Serve(Bucket, "1uUh.gif", Encoding.ASCII.GetBytes("second"));
            // With a directory at the target path, File.Create throws. The download manager
            // replacement turns any exception into FAILED.
            Directory.CreateDirectory(AppFile("1uUh.gif"));
            output = Run("select 17");

            Assert.Contains(failed, output);
            Assert.DoesNotContain(output, line => line.StartsWith("live wallpaper"));
        }

        [Fact]
        public void OfflineCloudWallpaperSaysNoConnectivityWhileBuiltInOnesStart()
        {
            Serve(Bucket, "1unw.gif", Encoding.ASCII.GetBytes("first"));
            // unshare -n starts the host in a new network namespace with no interface up, so
            // IsConnected reports false. The child inherits this test's environment, including the
            // data folder and emulator host.
            var start = new ProcessStartInfo("unshare", "-n dotnet " + Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var host = Process.Start(start))
            {
                // Closing standard input makes ReadLine return null, which ends Run and lets the
                // process exit.
                host.StandardInput.Write("select 16\nselect 3\n");
                host.StandardInput.Close();
                // Skip(2) drops the start-up ads, and the filter removes the empty string left
                // after the final newline.
                var output = host.StandardOutput.ReadToEnd().Split('\n');
                host.WaitForExit();

                Assert.Equal(new[]
                {
                    "alert: No connectivity | Internet connection isrequired to download some files | Ok",
                    "live wallpaper: 3",
                }, output.Skip(2).Where(line => line != ""));
            }
            // The cloud wallpaper is refused before any download, so no file reaches the data
            // folder.
            Assert.False(File.Exists(AppFile("1unw.gif")));
        }

        [Fact]
        public async Task PremiumShowsTheFeaturedImageThenItsAdOnEachAppearance()
        {
            Serve("wallpaper-bucket.example", "today.png", Encoding.ASCII.GetBytes("featured"));
            Page premium = null;

            // Premium appears twice, so its interstitial is shown twice. The Free tab in between
            // prints nothing.
            var output = Run("tab Premium\ntab Free\ntab Premium", (phone, _) => premium = phone.Tabs.Children[1]);

            var ad = "ad: ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
            Assert.Equal(new[] { ad, ad }, output.Skip(2));
            // The featured image is read back from the Image's StreamImageSource and compared with
            // the served bytes.
            var source = (StreamImageSource)premium.FindByName<Image>("img1").Source;
            var bytes = new MemoryStream();
            await (await source.Stream(CancellationToken.None)).CopyToAsync(bytes);
            Assert.Equal("featured", Encoding.ASCII.GetString(bytes.ToArray()));
        }

        /// <summary>
        /// A bare IDownloadFile with a settable Status lets IsDownloading be fed any state without
        /// a real download.
        /// </summary>
        private class Download : IDownloadFile
        {
            public DownloadFileStatus Status { get; set; }
        }

        [Fact]
        public void ActiveDownloadStatesKeepWaitingAndFinishedOnesEndIt()
        {
            Page[] tabs = null;
            Run("", (phone, _) => tabs = phone.Tabs.Children.ToArray());
            // The rules come from the Free tab (MainPage) and the Premium tab (Page2), so both are
            // checked against the same table.
            Func<IDownloadFile, bool>[] rules = { ((MainPage)tabs[0]).IsDownloading, ((Page2)tabs[1]).IsDownloading };

            foreach (var isDownloading in rules)
            {
                foreach (var status in Enum.GetValues<DownloadFileStatus>())
                {
                    // This relies on the enum's order: INITIALIZED, PENDING, RUNNING and PAUSED
                    // count as active, while COMPLETED, CANCELED and FAILED end the wait.
                    var active = status <= DownloadFileStatus.PAUSED;
                    Assert.Equal(active, isDownloading(new Download { Status = status }));
                }
                // A null file counts as not downloading.
                Assert.False(isDownloading(null));
            }
        }

        [Fact]
        public async Task PremiumFileDownloadedTestDownloadsLikeTheFreeTab()
        {
            Serve(Bucket, "1uUh.gif", Encoding.ASCII.GetBytes("second"));
            Page2 premium = null;
            Run("", (phone, _) => premium = (Page2)phone.Tabs.Children[1]);
            // The URL is fetched the way the app fetches it, so it carries the token the server
            // issued for this file.
            var url = await new Firebase.Storage.FirebaseStorage(Bucket).Child("1uUh.gif").GetDownloadUrlAsync();

            // With no copy in the data folder beforehand, the method returns false, and by the
            // time its task completes the served bytes are on disk.
            Assert.False(await premium.FileDownloadedTest(url, "1uUh.gif"));
            Assert.Equal("second", File.ReadAllText(AppFile("1uUh.gif")));
        }
    }
}
