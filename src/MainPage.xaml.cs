/*
 * Shows a gallery of 45 numbered entries and, when one is picked, makes sure the file it needs is
 * on the device before asking the platform IStartLive service to start it. Entries 1 to 15 go
 * straight to start. Entries 16 to 45 each first need a connection, then resolve a download URL
 * for one fixed storage object. They then wait in FileDownloadedTest, which starts the download
 * and polls its status through IsDownloading. The act1, st1 and grd1 controls form a busy overlay
 * shared by every entry; it is shown before each fetch and reset after it or in the error path.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Firebase.Storage;
using Plugin.Connectivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IDownloadFile = Plugin.DownloadManager.Abstractions.IDownloadFile;

namespace WatchFace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Builds the gallery rows in code. Each row pairs a string index with an image name. The
        /// index, not the image name, later selects the switch case in Handle_ItemSelected and is
        /// what gets passed to start, so the two numberings need not match: index 16 shows a1.png.
        /// </summary>
        public MainPage()
        {
            // InitializeComponent must run first, because it loads the XAML and assigns the named
            // elements such as gridView2, act1, st1 and grd1; before it, those fields are null.
            InitializeComponent();
            // Indexes are stored as strings via ToString, so 1 becomes "1". Handle_ItemSelected
            // parses them back with Convert.ToInt32 for its range check but matches its switch
            // cases against the strings. Indexes 1 to 15 have no case there and need no download,
            // while 16 to 45 each have one.
            var images = new ObservableCollection<images>
            {
                new images{index=1.ToString(),imagePath="a34.png"},
                new images{index=2.ToString(),imagePath="a38.png"},
                new images{index=3.ToString(),imagePath="a66.png"},
                new images{index=4.ToString(),imagePath="a86.png"},
                new images{index=5.ToString(),imagePath="a65.png"},
                new images{index=6.ToString(),imagePath="a63.png"},
                new images{index=7.ToString(),imagePath="a60.png"},
                new images{index=8.ToString(),imagePath="a62.png"},
                new images{index=9.ToString(),imagePath="a53.png"},
                new images{index=10.ToString(),imagePath="a79.png"},
                new images{index=11.ToString(),imagePath="a3.png"},
                new images{index=12.ToString(),imagePath="a51.png"},
                new images{index=13.ToString(),imagePath="a25.png"},
                new images{index=14.ToString(),imagePath="a18.png"},
                new images{index=15.ToString(),imagePath="a32.png"},
                new images{index=16.ToString(),imagePath="a1.png"},
                new images{index=17.ToString(),imagePath="a2.png"},
                new images{index=18.ToString(),imagePath="a4.png"},
                new images{index=19.ToString(),imagePath="a5.png"},
                new images{index=20.ToString(),imagePath="a6.png"},
                new images{index=21.ToString(),imagePath="a7.png"},
                new images{index=22.ToString(),imagePath="a8.png"},
                new images{index=23.ToString(),imagePath="a9.png"},
                new images{index=24.ToString(),imagePath="a10.png"},
                new images{index=25.ToString(),imagePath="a11.png"},
                new images{index=26.ToString(),imagePath="a12.png"},
                new images{index=27.ToString(),imagePath="a13.png"},
                new images{index=28.ToString(),imagePath="a14.png"},
                new images{index=29.ToString(),imagePath="a15.png"},
                new images{index=30.ToString(),imagePath="a16.png"},
                new images{index=31.ToString(),imagePath="a17.png"},
                new images{index=32.ToString(),imagePath="a19.png"},
                new images{index=33.ToString(),imagePath="a20.png"},
                new images{index=34.ToString(),imagePath="a21.png"},
                new images{index=35.ToString(),imagePath="a22.png"},
                new images{index=36.ToString(),imagePath="a23.png"},
                new images{index=37.ToString(),imagePath="a24.png"},
                new images{index=38.ToString(),imagePath="a61.png"},
                new images{index=39.ToString(),imagePath="a26.png"},
                new images{index=40.ToString(),imagePath="a27.png"},
                new images{index=41.ToString(),imagePath="a28.png"},
                new images{index=42.ToString(),imagePath="a29.png"},
                new images{index=43.ToString(),imagePath="a30.png"},
                new images{index=44.ToString(),imagePath="a31.png"},
                new images{index=45.ToString(),imagePath="a33.png"},
            };
            // From here gridView2 draws its items from this collection, 45 at start;
            // ObservableCollection would also pass on later adds or removals.
            gridView2.ItemsSource = images;
        }

        /// <summary>
        /// Ensures fileName exists locally, downloading LinkToFile into the path given by
        /// setFilePath when it does not. When the file already exists, this returns false at once
        /// with no network use. Otherwise it does not return until the download manager reports a
        /// finished state, and throws when the download did not complete.
        /// </summary>
        public async Task<bool> FileDownloadedTest(string LinkToFile,string fileName)
        {
            // isDownloading stays false on the path where the file already exists, and that false
            // is what the path returns.
            bool isDownloading = false;
            // The existence check runs on every call, so once the file is on the device later
            // picks skip the download entirely.
            var fileExists = DependencyService.Get<IStartLive>().checkFileExists(fileName);
            if (fileExists == false)
            {
                // downloadManager holds CrossDownloadManager.Current, and the resolver below is
                // set through Current directly, so both refer to the plugin's shared manager.
                IDownloadManager downloadManager = Plugin.DownloadManager.CrossDownloadManager.Current;
                // PathNameForDownloadedFile belongs to the manager, not to this download, so each
                // call replaces the previous resolver. The lambda ignores its downloadFile
                // argument and returns the path for this call's fileName. It is set before Start
                // so the download has its target path when it begins.
                CrossDownloadManager.Current.PathNameForDownloadedFile = downloadFile =>
                {
                    // DependencyService.Get resolves the IStartLive implementation registered for
                    // the running platform, the same service used for checkFileExists and for
                    // start.
                    return DependencyService.Get<IStartLive>().setFilePath(fileName);
                };

                // The returned file object is what the loop polls; the manager updates its Status
                // as the download moves along.
                var file = downloadManager.CreateDownloadFile(LinkToFile);
                // Task.Run moves the Start call onto a thread-pool thread. Awaiting it waits only
                // for Start to return, not for the download, which is why the polling loop
                // follows.
                await Task.Run(() => { downloadManager.Start(file, true); });
                // Set to true so the loop is entered at least once; the first real status is read
                // only after the first delay.
                isDownloading = true;
                // idlePolls counts consecutive polls that do not find the download RUNNING; a
                // RUNNING poll resets it to 0.
                var idlePolls = 0;

                // The loop exits when IsDownloading reports a finished state (COMPLETED, CANCELED
                // or FAILED) or when idlePolls reaches 6.
                while (isDownloading && idlePolls < 6)
                {
                    // Task.Delay yields without blocking the UI thread, and 10000 ms is both the
                    // poll interval and the shortest wait. Example: a download that finishes in 3
                    // seconds is first seen as COMPLETED at the first poll, 10 seconds in, so the
                    // caller's overlay stays up about 10 seconds. One stuck in PENDING from the
                    // start exits after the sixth poll, about 60 seconds in.
                    await Task.Delay(10000);
                    // A download that stays PAUSED or PENDING, e.g. waiting for network, ends
                    // the wait after six polls in a row that do not find it running.
                    isDownloading = IsDownloading(file);
                    // INITIALIZED counts as idle here, like PENDING and PAUSED. COMPLETED,
                    // CANCELED and FAILED also add one to idlePolls, which changes nothing because
                    // isDownloading is already false and the loop ends.
                    idlePolls = file.Status == DownloadFileStatus.RUNNING ? 0 : idlePolls + 1;
                }
                // Checked whichever way the loop ended: CANCELED, FAILED, or a stall that used up
                // the six idle polls all reach the throw, and only COMPLETED gets past.
                if (file.Status != DownloadFileStatus.COMPLETED)
                {
                    // The message names only the file; the catch in Handle_ItemSelected does not
                    // read it and shows its own alert.
                    throw new Exception("The download of " + fileName + " did not complete");
                }
            }
            // Errors, and downloads that failed, were cancelled or never finished, throw to the
            // caller, so false is returned once the file is present.
            return isDownloading;
        }

        /// <summary>
        /// Maps a download status to whether FileDownloadedTest should keep waiting. INITIALIZED,
        /// PENDING, RUNNING and PAUSED mean keep waiting; COMPLETED, CANCELED and FAILED mean stop.
        /// It reads nothing but the given file.
        /// </summary>
        public bool IsDownloading(IDownloadFile file)
        {
            // A null file counts as not downloading, so a wait loop would end at once rather than
            // throw here.
            if (file != null)
            {
                switch (file.Status)
                {
                    case DownloadFileStatus.INITIALIZED:
                    case DownloadFileStatus.PENDING:
                    case DownloadFileStatus.RUNNING:
                    // PAUSED counts as in progress, so a paused download keeps FileDownloadedTest
                    // waiting until its idle-poll limit instead of ending the wait.
                    case DownloadFileStatus.PAUSED:
                    {
                        return true;
                    }

                    case DownloadFileStatus.COMPLETED:
                    case DownloadFileStatus.CANCELED:
                    // Every finished state returns false alike; telling success from failure is
                    // left to the caller, which compares Status with COMPLETED.
                    case DownloadFileStatus.FAILED:
                    {
                        return false;
                    }

                    default:
                        // A status outside the listed ones throws here, and FileDownloadedTest
                        // passes that exception on to its caller.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Reached only for a null file, since every listed status returns inside the switch
            // and any other status throws.
            return false;
        }

        /// <summary>
        /// Runs when a gallery row is picked. For remote entries it shows the busy overlay,
        /// resolves the storage URL, waits for the file to exist locally, then hides the overlay.
        /// Every entry then ends in the same start call. Any exception lands in the catch below,
        /// which restores the UI and tells the user the file could not be had.
        /// </summary>
        private async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // One try wraps the whole handler because it is async void: an exception leaving it
            // could not be caught by the code that raised the event. So failures from storage, the
            // download, the parse and start all end in the catch.
            try
            {
                // video holds the storage URL only for the one case that runs; entries below 16
                // leave it empty and never use it.
                var video = "";
                // ListView also raises ItemSelected with a null SelectedItem when the selection is
                // cleared. selectedImage is then null, the index read throws, and the catch ends
                // the handler without starting anything.
                var selectedImage = e.SelectedItem as images;
				// The index string is parsed as a number only for this range check, so "16" to
				// "45" need a connection before anything else runs. The check comes first because
				// each of those cases asks storage for a download URL even when the file is
				// already on the device, and that request needs the network.
				if (Convert.ToInt32(selectedImage.index) >= 16) {
					// Only IsConnected is checked here; a request that still fails later lands in
					// the catch.
					if (!CrossConnectivity.Current.IsConnected) {
                        await DisplayAlert("No connectivity",
                            "Internet connection isrequired to download some files", "Ok");
                        // Returning here ends the handler before the overlay is shown and before
                        // start, so there is nothing to reset and the entry is not started.
                        return;
                    }
				}
            // The switch has no default: entries 1 to 15 match no case and go straight to start
            // below with no download, while entries 16 to 45 each fetch one fixed file first.
            switch (selectedImage.index)
            {
                // Case 16 has an extra brace block that only scopes its statements; it behaves
                // like the cases after it.
                case "16":


                    {


                            // BeginInvokeOnMainThread posts the overlay change and returns without
                            // waiting. act1 spins, st1 shows and grd1 is disabled, all in one
                            // posted action so they change together.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                act1.IsVisible = true;
                                act1.IsRunning = true;
                                st1.IsVisible = true;
                                grd1.IsEnabled = false;
                            });
                            // A new FirebaseStorage is built for each pick; Child names the object
                            // and GetDownloadUrlAsync resolves its download URL. The same literal
                            // is then passed to FileDownloadedTest as the local file name, so the
                            // local copy is checked under the name it is fetched by.
                            video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                    .Child("1unw.gif").GetDownloadUrlAsync();
                            // A download that does not complete throws, so the catch below hides
                            // the overlay and start does not run.
                            await FileDownloadedTest(video,"1unw.gif");
                        // Reached both when the file was already present and when its download
                        // completed. It is posted after the await, so it runs after the show
                        // posted at the start of this case.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
                    }
                    // break leaves the switch for the shared start call below; no case runs on
                    // into another.
                    break;
                // Every case from 17 to 45 repeats the steps of case 16 with its own object name:
                // show the overlay, resolve the URL, wait for the file, hide the overlay. Only the
                // order of the property writes inside the lambdas differs.
                case "17":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            st1.IsVisible = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("1uUh.gif").GetDownloadUrlAsync();
                        // When the file already exists this returns at once, so the hide below
                        // follows the show almost straight away; a real download keeps the overlay
                        // up for at least one 10-second poll.
                        await FileDownloadedTest(video,"1uUh.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });

                    break;
                case "18":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = true;
                            st1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("Dv9E.gif").GetDownloadUrlAsync();
                        // An error from the URL lookup throws before FileDownloadedTest runs, so
                        // no download starts and the catch resets the overlay.
                        await FileDownloadedTest(video,"Dv9E.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });

                    break;
                case "19":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("YMWR.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"YMWR.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
                    break;
                case "20":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("xK.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"xK.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "21":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("WTSq.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"WTSq.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
                    break;
                case "22":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("WGkW.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"WGkW.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });

                    break;
                case "23":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("Vpc.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"Vpc.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "24":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("VOVD.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"VOVD.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "25":
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("VJl.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"VJl.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "26":

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("VG1Q.gif").GetDownloadUrlAsync();
						// The hide action resets the same controls the show set, so the overlay is
						// back to idle after every pick that succeeds.
						await FileDownloadedTest(video, "VG1Q.gif");
						Device.BeginInvokeOnMainThread(() =>
						{
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
					break;
                case "27":

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("V5y.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"V5y.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "28":

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("uF.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"uF.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "29":
                     

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("TL80.gif").GetDownloadUrlAsync();
                        // A slow download can hold this await for minutes, since the loop keeps
                        // waiting as long as polls find it RUNNING; grd1 stays disabled all that
                        // time.
                        await FileDownloadedTest(video,"TL80.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "30":
                    
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("Thy1.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"Thy1.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "31":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("SUV4.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"SUV4.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "32":
                    
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("QsGh.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"QsGh.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "33":
                    
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("QCN.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"QCN.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
                    break;
                case "34":
                  
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("Q9To.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"Q9To.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "35":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("PVtR.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"PVtR.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });
                    break;
                case "36":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("PHiU.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"PHiU.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });

                    break;
                case "37":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("PAM.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"PAM.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                            st1.IsVisible = false;
                        });

                    break;
                case "38":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("7M2C.gif").GetDownloadUrlAsync();
                        // Entry 38 shows a61.png in the gallery but fetches 7M2C.gif; rows are
                        // linked to files only through the index.
                        await FileDownloadedTest(video,"7M2C.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "39":
                    
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("O7BZ.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"O7BZ.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "40":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("o5U.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"o5U.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "41":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("NvL.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"NvL.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "42":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("1Y9z.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"1Y9z.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "43":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("Lf9n.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"Lf9n.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "44":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = true;
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("rt.gif").GetDownloadUrlAsync();
                        await FileDownloadedTest(video,"rt.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
                case "45":
                   
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            act1.IsVisible = true;
                            act1.IsRunning = true;
                            st1.IsVisible = true;
                            grd1.IsEnabled = false;
                        });
                        video = await new FirebaseStorage("YOUR_PROJECT_ID.appspot.com")
                                .Child("2I3c.gif").GetDownloadUrlAsync();
                        // Case 45 is the last case. The connectivity check covers every index of
                        // 16 or more, while only 16 to 45 have a case, so a higher index would
                        // need a connection yet download nothing.
                        await FileDownloadedTest(video,"2I3c.gif");
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            st1.IsVisible = false;
                            act1.IsVisible = false;
                            act1.IsRunning = false;
                            grd1.IsEnabled = true;
                        });
                    break;
            }

            // Runs for every entry that gets this far, whether local or just downloaded; start is
            // given only the index string, not the file name or its path.
            var started= DependencyService.Get<IStartLive>().start(selectedImage.index);
            if (!started)
            {
                await DisplayAlert("Not supported", "This app is not supported in this device", "Ok");
            }
            }
            catch (Exception ex)
            {
                // Resets the overlay whether or not it was shown. Setting the four properties to
                // their idle values does nothing when they already hold them, so this covers
                // failures both before and after the show.
                Device.BeginInvokeOnMainThread(() =>
                {
                    st1.IsVisible = false;
                    act1.IsVisible = false;
                    act1.IsRunning = false;
                    grd1.IsEnabled = true;
                });
                // The alert is skipped when SelectedItem is null, so the clear-selection event
                // ends quietly. Any other failure, including one from the range parse or from
                // start, shows this same download message.
                if (e.SelectedItem != null)
                {
                    await DisplayAlert("Download failed", "This wallpaper could not be downloaded, please try again", "Ok");
                }
            }
        }

        /// <summary>
        /// Opens a fixed web address through Device.OpenUri, which passes it to the platform's
        /// handler for links; it reads nothing from sender or e.
        /// </summary>
        void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://apps.example/hd-live-wallpapers"));
        }
    }
}
