/*
 * Shows an interstitial ad when the page is built, and on button tap tells the user the feature is
 * pro-only, then opens the store listing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using System.Net.Http;
using System.IO.Compression;

namespace WatchFace
{
    //Not a free feature
    //No Use just it displays to just purchase pro version
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page3 : ContentPage
    {
        public Page3()
        {
            InitializeComponent();
            DependencyService.Get<IAdmobInterstitial>().Show("ca-app-pub-0000000000000000/0000000000");
        }

        async void Button_Clicked(object sender, System.EventArgs e)
        {
            await DisplayAlert("","This feature is available on pro version", "Ok");
            // Runs only after the alert is dismissed, since the await above holds the handler.
            Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.wallpaper.paid"));
        }

     

    }
}
