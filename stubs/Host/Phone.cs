// Stand-in for the phone host: installs the platform services and the device stand-ins, starts the
// app, and carries out typed taps read from standard input, one command a line:
//   tab <title>      makes that tab current
//   select <index>   selects the entry with that index label in the current tab's list
//   tap <text>       taps what shows <text> on the current tab, or has that x:Name
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WatchFace.Host
{
    public class Phone
    {
        private static Phone current;
        private readonly MainThread mainThread = new MainThread();
        private readonly TextWriter output;

        public Phone(TextWriter output)
        {
            this.output = output;
            LiveWallpaper = new StartLive(output);
            OnMainThread(() =>
            {
                Device.PlatformServices = new PlatformServices(mainThread, output);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.RegisterSingleton<IAdmobInterstitial>(new AdmobInterstitial(output));
                DependencyService.RegisterSingleton<IShare>(new Share(output));
                DependencyService.RegisterSingleton<IStartLive>(LiveWallpaper);
                if (current != null)
                {
                    MessagingCenter.Unsubscribe<Page, AlertArguments>(current, Page.AlertSignalName);
                }
                current = this;
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, ShowAlert);
                App = new App();
                // On a phone, the platform renderers set IsPlatformEnabled and send Appearing when
                // they put pages on screen. With no renderers here, the host sets the flag on the
                // tabs and on each child page and sends the first Appearing itself.
                Tabs.IsPlatformEnabled = true;
                foreach (var page in Tabs.Children)
                {
                    page.IsPlatformEnabled = true;
                }
                Tabs.SendAppearing();
            });
        }

        public App App { get; private set; }

        public StartLive LiveWallpaper { get; }

        public TabbedPage Tabs => (TabbedPage)App.MainPage;

        public static void Main()
        {
            new Phone(Console.Out).Run(Console.In);
        }

        /// <summary>
        /// Carries out each command once the work that the one before it started has finished.
        /// </summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var command = line.Trim();
                OnMainThread(() => Execute(command));
            }
        }

        private void OnMainThread(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            mainThread.Thread = Thread.CurrentThread;
            try
            {
                action();
                mainThread.RunUntilIdle();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Execute(string command)
        {
            var space = command.IndexOf(' ');
            var argument = space < 0 ? "" : command.Substring(space + 1);
            switch (space < 0 ? command : command.Substring(0, space))
            {
                case "":
                    break;
                case "tab":
                    ShowTab(argument);
                    break;
                case "select":
                    Select(argument);
                    break;
                case "tap":
                    Tap(argument);
                    break;
                default:
                    output.WriteLine("unknown command: " + command);
                    break;
            }
        }

        /// <summary>
        /// Makes the tab current; as a phone's tab bar does, the old tab disappears first.
        /// </summary>
        private void ShowTab(string title)
        {
            var page = Tabs.Children.FirstOrDefault(p => p.Title == title);
            if (page == null)
            {
                output.WriteLine("no tab: " + title);
            }
            else if (page != Tabs.CurrentPage)
            {
                Tabs.CurrentPage.SendDisappearing();
                Tabs.CurrentPage = page;
                page.SendAppearing();
            }
        }

        private void Select(string index)
        {
            var list = Descendants(Tabs.CurrentPage).OfType<ListView>().FirstOrDefault();
            var cells = list?.TemplatedItems;
            for (var i = 0; i < (cells?.Count ?? 0); i++)
            {
                if (Descendants(cells[i]).OfType<Label>().Any(label => label.Text == index))
                {
                    // A phone's list renderer calls NotifyRowTapped when a row is touched. Here
                    // the row is picked by a label whose text equals the argument, so a row with
                    // no such label can't be selected.
                    list.NotifyRowTapped(i, cells[i]);
                    return;
                }
            }
            output.WriteLine("no entry: " + index);
        }

        private void Tap(string text)
        {
            var page = Tabs.CurrentPage;
            var named = page.FindByName(text);
            foreach (var view in Descendants(page).OfType<View>())
            {
                if (view != named && (view as Label)?.Text != text && (view as Button)?.Text != text
                    && ((view as Image)?.Source as FileImageSource)?.File != text)
                {
                    continue;
                }
                if (view is Button button)
                {
                    button.SendClicked();
                    return;
                }
                var recognizer = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (recognizer != null)
                {
                    recognizer.SendTapped(view);
                    return;
                }
            }
            output.WriteLine("nothing to tap: " + text);
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Shows the alert and answers at once with its button, so the awaiting code goes on.
        /// </summary>
        private void ShowAlert(Page page, AlertArguments alert)
        {
            output.WriteLine($"alert: {alert.Title} | {alert.Message} | {alert.Accept ?? alert.Cancel}");
            alert.SetResult(alert.Accept != null);
        }
    }
}
