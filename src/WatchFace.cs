/*
 * Declares platform service contracts that shared pages resolve through DependencyService: showing
 * an interstitial ad, sharing text, and string-keyed file and start operations.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace WatchFace
{
    public interface IAdmobInterstitial
    {
        void Show(String adUnit);
    }
    public interface IShare
    {
        Task Show(string title, string message, string filePath);
    }
    public interface IStartLive
    {
        bool start(string index);
        Task<string> openFile();
        string setFilePath(string fileName);
        bool checkFileExists(string fileName);
    }
}
