/*
 * Shows a grid of image entries and, when the device is online, one picture fetched from Firebase
 * Storage, then asks a platform service to show an interstitial ad. The constructor fills an
 * observable collection and binds it to gridView2. OnAppearing gets a URL from getDownloadUrl,
 * downloads the bytes with the shared HttpClient and sets img1. Selecting a grid item or tapping
 * shows a pro-version prompt and opens a store page. FileDownloadedTest forms a separate path:
 * when a platform service reports a file missing, it starts a download-manager job and polls it
 * through IsDownloading until the job stops.
 */
using Firebase.Storage;
using Plugin.Connectivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WatchFace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page2 : ContentPage
    {
        /// <summary>
        /// Static, so every Page2 instance and every appearance of the page reuses one client
        /// instead of opening new connections.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Each call builds a new FirebaseStorage reference to a fixed bucket and object and makes
        /// a network request for its download URL; a failure surfaces as an exception to the
        /// awaiting caller.
        /// </summary>
        public async Task<string> getDownloadUrl()
        {
            return await new FirebaseStorage("wallpaper-bucket.example")
                .Child("today.png")
                .GetDownloadUrlAsync();
        }

        /// <summary>
        /// Runs on every appearance, so the remote picture is fetched again each time the page is
        /// shown; being async void, it handles its own exceptions rather than passing them to the
        /// caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            // The base call comes first so the page's normal appearing behaviour completes before
            // any await gives control back.
            base.OnAppearing();
            try
            {

                // Offline, the download is skipped and img1 keeps whatever source it already had.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The URL must be resolved first, because the object's download link is only
                    // known after the storage request returns.
                    string url = await getDownloadUrl();
                    // The whole image is read into memory before img1 changes, so a failed or
                    // partial download never replaces the current picture.
                    byte[] bytes = await httpClient.GetByteArrayAsync(url);
                    // The factory hands out a new stream over the downloaded bytes on every call,
                    // so the image can read it again.
                    img1.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                }
                // Runs whether or not the device was connected, but sits after the download in the
                // same try, so an exception from getDownloadUrl or GetByteArrayAsync skips the ad
                // as well.
                DependencyService.Get<IAdmobInterstitial>().Show("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Filled only by the constructor; assigning it to ItemsSource lets the grid show these
        /// entries.
        /// </summary>
        private ObservableCollection<images> imageCollection = new ObservableCollection<images>();
        public Page2()
        {
            InitializeComponent();
            // The index strings are not contiguous and do not follow the file numbers: for
            // example, "62" is paired with a37.png, and 61, 68 to 71 and 85 never appear.
            imageCollection.Add(new images
            {
                index = (46).ToString(),
                imagePath = "a35.png"
            });
            imageCollection.Add(new images
            {
                index = (47).ToString(),
                imagePath = "a36.png"
            });
            imageCollection.Add(new images
            {
                index = (48).ToString(),
                imagePath = "a39.png"
            });
            imageCollection.Add(new images
            {
                index = (49).ToString(),
                imagePath = "a40.png"
            });
            imageCollection.Add(new images
            {
                index = (50).ToString(),
                imagePath = "a41.png"
            });
            imageCollection.Add(new images
            {
                index = (51).ToString(),
                imagePath = "a42.png"
            });
            imageCollection.Add(new images
            {
                index = (52).ToString(),
                imagePath = "a43.png"
            });
            imageCollection.Add(new images
            {
                index = (53).ToString(),
                imagePath = "a44.png"
            });
            imageCollection.Add(new images
            {
                index = (54).ToString(),
                imagePath = "a45.png"
            });
            imageCollection.Add(new images
            {
                index = (55).ToString(),
                imagePath = "a46.png"
            });
            imageCollection.Add(new images
            {
                index = (56).ToString(),
                imagePath = "a47.png"
            });
            imageCollection.Add(new images
            {
                index = (57).ToString(),
                imagePath = "a48.png"
            });
            imageCollection.Add(new images
            {
                index = (58).ToString(),
                imagePath = "a49.png"
            });
            imageCollection.Add(new images
            {
                index = (59).ToString(),
                imagePath = "a50.png"
            });
            imageCollection.Add(new images
            {
                index = (60).ToString(),
                imagePath = "a52.png"
            });
            imageCollection.Add(new images
            {
                index = (62).ToString(),
                imagePath = "a37.png"
            });
            imageCollection.Add(new images
            {
                index = (63).ToString(),
                imagePath = "a54.png"
            });
            imageCollection.Add(new images
            {
                index = (64).ToString(),
                imagePath = "a55.png"
            });
            imageCollection.Add(new images
            {
                index = (65).ToString(),
                imagePath = "a56.png"
            });
            imageCollection.Add(new images
            {
                index = (66).ToString(),
                imagePath = "a57.png"
            });
            imageCollection.Add(new images
            {
                index = (67).ToString(),
                imagePath = "a59.png"
            });
            imageCollection.Add(new images
            {
                index = (72).ToString(),
                imagePath = "a71.png"
            });
            imageCollection.Add(new images
            {
                index = (73).ToString(),
                imagePath = "a64.png"
            });
            imageCollection.Add(new images
            {
                index = (74).ToString(),
                imagePath = "a67.png"
            });
            imageCollection.Add(new images
            {
                index = (75).ToString(),
                imagePath = "a68.png"
            });
            imageCollection.Add(new images
            {
                index = (76).ToString(),
                imagePath = "a69.png"
            });
            imageCollection.Add(new images
            {
                index = (77).ToString(),
                imagePath = "a70.png"
            });
            imageCollection.Add(new images
            {
                index = (78).ToString(),
                imagePath = "a72.png"
            });
            imageCollection.Add(new images
            {
                index = (79).ToString(),
                imagePath = "a73.png"
            });
            imageCollection.Add(new images
            {
                index = (80).ToString(),
                imagePath = "a74.png"
            });
            imageCollection.Add(new images
            {
                index = (81).ToString(),
                imagePath = "a75.png"
            });
            imageCollection.Add(new images
            {
                index = (82).ToString(),
                imagePath = "a76.png"
            });
            imageCollection.Add(new images
            {
                index = (83).ToString(),
                imagePath = "a77.png"
            });
            imageCollection.Add(new images
            {
                index = (84).ToString(),
                imagePath = "a78.png"
            });
            imageCollection.Add(new images
            {
                index = (86).ToString(),
                imagePath = "a80.png"
            });
            imageCollection.Add(new images
            {
                index = (87).ToString(),
                imagePath = "a81.png"
            });
            imageCollection.Add(new images
            {
                index = (88).ToString(),
                imagePath = "a82.png"
            });
            imageCollection.Add(new images
            {
                index = (89).ToString(),
                imagePath = "a83.png"
            });
            imageCollection.Add(new images
            {
                index = (90).ToString(),
                imagePath = "a84.png"
            });
            imageCollection.Add(new images
            {
                index = (91).ToString(),
                imagePath = "a85.png"
            });
            // Bound after all entries are added, so the grid receives the full list at once.
            gridView2.ItemsSource = imageCollection;
        }
        /// <summary>
        /// Maps a download-manager job to "still in progress", so callers can poll it in a loop.
        /// </summary>
        public bool IsDownloading(IDownloadFile file)
        {
            // A missing job counts as not downloading, which ends any polling loop instead of
            // failing.
            if (file == null)
            {
                return false;
            }

            switch (file.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                // PAUSED counts as in progress, so a paused job keeps a polling caller waiting.
                case DownloadFileStatus.PAUSED:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
                default:
                    // A status value outside the seven listed throws rather than being treated as
                    // finished.
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Downloads LinkToFile under fileName only when IStartLive reports the file missing, and
        /// waits for the download to finish before returning; throws when it did not complete.
        /// </summary>
        public async Task<bool> FileDownloadedTest(string LinkToFile, string fileName)
        {
            // Stays false when the file already exists, so the method returns false without
            // touching the network.
            bool isDownloading = false;
            // The existence check and the target path both go through the IStartLive service, so
            // they agree on where fileName lives.
            var fileExists = DependencyService.Get<IStartLive>().checkFileExists(fileName);
            if (!fileExists) // will return true or false, you get the idea
            {
                var downloadManager = CrossDownloadManager.Current;
                // The callback is stored on the shared manager before Start, so the manager can
                // ask it for the save path when it writes this job's file; it stays in place until
                // something assigns another.
                CrossDownloadManager.Current.PathNameForDownloadedFile = downloadFile =>
                {
                    return DependencyService.Get<IStartLive>().setFilePath(fileName);
                };
                var file = downloadManager.CreateDownloadFile(LinkToFile);

                // Start is pushed to a thread-pool thread, and awaiting it only waits for the
                // start call, not for the download itself.
                await Task.Run(() =>
                {
                    downloadManager.Start(file);
                });
                // Set so the polling loop runs at least once.
                isDownloading = true;
                var idlePolls = 0;
                // Polls the status every 10 seconds until IsDownloading reports a terminal
                // state; INITIALIZED, PENDING, RUNNING and PAUSED keep the loop going, but a
                // download not found running six polls in a row ends the wait.
                while (isDownloading && idlePolls < 6)
                {
                    // Each poll costs ten seconds. For example, a job stuck in PENDING gives
                    // idlePolls of 1 through 6 and leaves the loop after about 60 seconds, then
                    // throws below.
                    await Task.Delay(10_000);
                    isDownloading = IsDownloading(file);
                    // Only RUNNING resets the count. For example, RUNNING twice, then PAUSED six
                    // times, ends the wait after eight polls, about 80 seconds.
                    idlePolls = file.Status == DownloadFileStatus.RUNNING ? 0 : idlePolls + 1;
                }
                // Only COMPLETED gets past here. CANCELED, FAILED and a job still pending or
                // paused after the idle limit all throw.
                if (file.Status != DownloadFileStatus.COMPLETED)
                {
                    throw new Exception("The download of " + fileName + " did not complete");
                }
            }
            // Returns false when the file already existed or was downloaded; errors and downloads
            // that did not complete throw to the caller.
            return isDownloading;
        }
        /// <summary>
        /// Each grid selection shows the same prompt and then opens the paid app's store page;
        /// selection does nothing with the chosen item.
        /// </summary>
        private async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // The store page opens only after the user closes the alert, because the await
                // holds the next line.
                await DisplayAlert("", "This feature is available on pro version", "Ok");
                Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.Wallpaper.dalrevio.paid"));
            }
            catch (Exception ex)
            {
                // The controls are changed through the main thread so that updates made from the
                // catch block run on the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    st1.IsVisible = false;
                    act1.IsVisible = false;
                    act1.IsRunning = false;
                    grd1.IsEnabled = true;
                });
            }
        }
        /// <summary>
        /// Same prompt-then-store flow as a grid selection, but any exception is caught and
        /// ignored, leaving the controls unchanged.
        /// </summary>
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            try
            {
                await DisplayAlert("", "This feature is available on pro version", "Ok");
                Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.Wallpaper.dalrevio.paid"));
            }
            catch (Exception ex)
            {

            }
        }
    }
}
