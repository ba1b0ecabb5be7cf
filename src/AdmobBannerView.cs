using Xamarin.Forms;

namespace WatchFace
{
    /// <summary>
    /// Banner ad slot placed by the pages; a platform renderer fills it on a phone.
    /// </summary>
    public class AdmobBannerView : View
    {
    }
}
