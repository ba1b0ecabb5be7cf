// Stand-in for the Xamarin.Forms platform services a phone's host installs: the main thread, the
// runtime platform, opening links, and the system resources Application needs. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WatchFace.Host
{
    /// <summary>
    /// The app's main thread: runs posted work in order on the thread that calls RunUntilIdle, and
    /// counts the async handlers' operations so that the host knows when their work has finished.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int operations;

        public Thread Thread { get; set; }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            queue.Add(() => { });
        }

        /// <summary>
        /// Runs posted work until none is queued and no async handler is still going.
        /// </summary>
        public void RunUntilIdle()
        {
            while (true)
            {
                while (queue.TryTake(out var work))
                {
                    work();
                }
                if (Volatile.Read(ref operations) == 0)
                {
                    return;
                }
                queue.Take()();
            }
        }
    }

    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread mainThread;
        private readonly TextWriter output;

        public PlatformServices(MainThread mainThread, TextWriter output)
        {
            this.mainThread = mainThread;
            this.output = output;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread.Thread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

        public void OpenUriAction(Uri uri) => output.WriteLine("open: " + uri);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
