/*
 * Builds the tabbed root with four pages; each Title becomes a tab label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WatchFace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabbedITems : TabbedPage
    {
        public tabbedITems()
        {
            InitializeComponent();
			//adding free pages to tabs
            Children.Add(new MainPage { Title = "Free" });
            //adding non-free pages to tabs
			Children.Add(new Page2 { Title = "Premium" });
            // Creating Page3 here shows its interstitial ad while the tabs are built, before this
            // tab is opened.
            Children.Add(new Page3 { Title = "Upload" });
            Children.Add(new settings { Title = "Settings" });
        }


    }
}
