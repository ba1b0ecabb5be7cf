using Xamarin.Forms;

namespace WatchFace
{
    /// <summary>
    /// The application the phone's host loads; it opens on the tabs.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            MainPage = new tabbedITems();
        }
    }
}
