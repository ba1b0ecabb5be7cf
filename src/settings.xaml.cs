/*
 * Settings page that requests an interstitial ad as soon as it is constructed and routes each tap
 * gesture to an external action, either sharing a fixed promotional message or opening one of
 * three fixed web addresses.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WatchFace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class settings : ContentPage
    {
        public settings()
        {
            InitializeComponent();
            // Runs right after InitializeComponent, so every new instance of this page requests an
            // ad.
            DependencyService.Get<IAdmobInterstitial>().Show("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
        }
        void OnTapGestureRecognizerTapped1(object sender, EventArgs args)
        {
            // Passes an empty file path as the third argument, with only the title and message
            // filled in.
            DependencyService.Get<IShare>().Show("Live Wallpapers", "Hi This app is really awesome contains lot of interesting Live wallpapers.I hope you will enjoy https://play.google.com/store/apps/details?id=com.example.livewallpapers", "");
        }
        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.livewallpapers"));
        }
        void OnTapGestureRecognizerTapped2(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://apps.example/live-wallpapers"));
        }
        void OnTapGestureRecognizerTapped3(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://play.google.com/store/apps/developer?id=Example+Studio"));
        }
    }
}
