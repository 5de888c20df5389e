// Stand-in for the Android head of the app and its Xamarin.Forms renderer, which are not built
// here. It does only what the phone does for the shared code: platform services, one main thread,
// pages and views joined to the platform, Appearing as pages come into view, and alerts answered
// as the user taps them. It draws nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FinancasSimples;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// Start fixes the pt-BR culture, installs the platform services and an alert subscriber, then
    /// builds App inside Run. Join marks each view platform-enabled and hooks every NavigationPage
    /// so pushes and pops raise Disappearing and Appearing; DescendantAdded keeps joining views
    /// added later. Run pumps posted callbacks on the calling thread until the app's async handlers
    /// finish.
    /// </summary>
    public static class Host
    {
        static readonly MainThread mainThread = new MainThread();
        static readonly object alertUser = new object();

        /// <summary>What the user taps on each alert: true for the accept button, false for cancel.</summary>
        public static bool AcceptAlerts { get; set; } = true;

        /// <summary>The alerts shown, in order.</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        public static App App { get; private set; }

        /// <summary>Starts the app as the phone does, and returns once its first screen is filled in.</summary>
        public static App Start()
        {
            var culture = new CultureInfo("pt-BR");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.CurrentCulture = culture;
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alertUser, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alertUser, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert);
                alert.SetResult(AcceptAlerts);
            });
            Alerts.Clear();
            Run(() =>
            {
                App = new App();
                Join(App);
                App.DescendantAdded += (sender, e) => Join(e.Element);
                VisiblePage.SendAppearing();
            });
            return App;
        }

        /// <summary>The page on screen: the detail of a side menu, the top of a navigation stack.</summary>
        public static Page VisiblePage
        {
            get
            {
                Page page = App.MainPage;
                while (true)
                {
                    if (page is MasterDetailPage menu)
                        page = menu.Detail;
                    else if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else
                        return page;
                }
            }
        }

        /// <summary>Runs the action on the app's main thread and returns once no async handler is pending.</summary>
        public static void Run(Action action)
        {
            mainThread.Run(action);
        }

        static void Join(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    stack[stack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Join(child);
        }

        class MainThread : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            Thread thread;
            int pending;

            public bool IsCurrent => Thread.CurrentThread == thread;

            public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

            public override void OperationStarted() => Interlocked.Increment(ref pending);

            public override void OperationCompleted() => Interlocked.Decrement(ref pending);

            public void Run(Action action)
            {
                var previous = Current;
                thread = Thread.CurrentThread;
                SetSynchronizationContext(this);
                try
                {
                    action();
                    while (queue.TryTake(out Action next) || (Volatile.Read(ref pending) > 0 && queue.TryTake(out next, TimeSpan.FromSeconds(30))))
                        next();
                    if (Volatile.Read(ref pending) > 0)
                        throw new TimeoutException("An async handler of the app never finished.");
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !mainThread.IsCurrent;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, where Forms on Android follows the device's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Large: return 22;
                    default: return 18;
                }
            }

            /// <summary>
            /// Measuring, timers, hashing, named colours, streams, storage, links and quitting all
            /// throw here, while Android carries them out, so shared code that reaches any of them
            /// fails under this host.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();

            public Ticker CreateTicker() => throw new NotImplementedException();
            public string GetHash(string input) => throw new NotImplementedException();
            public string GetMD5Hash(string input) => throw new NotImplementedException();
            public Color GetNamedColor(string name) => throw new NotImplementedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();
            public void OpenUriAction(Uri uri) => throw new NotImplementedException();
            public void QuitApplication() => throw new NotImplementedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotImplementedException();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Empty here, where Android supplies the platform's system styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
