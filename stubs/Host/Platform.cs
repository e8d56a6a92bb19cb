// The host stand-in for the phone platform (what the Android head and Xamarin.Forms' Android platform do),
// limited to what the shared app needs to run: one UI thread, timers and an animation ticker, system
// resources, page Appearing/Disappearing as pages are shown, alerts and action sheets (printed and answered
// by whoever drives the host), and the platform services the app resolves. No rendering.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Interfaces;
using AldaVan.Onstage.Core.Services.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Onstage.Host
{
    /// <summary>An alert or action sheet the app showed, and the answer it got.</summary>
    public class Dialog
    {
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>The buttons in order: accept (or the sheet's choices), then cancel.</summary>
        public List<string> Buttons { get; } = new List<string>();
        public string Cancel { get; set; }
        public string Answer { get; set; }
        public override string ToString() => $"{Title}: {Message} [{string.Join(" | ", Buttons)}] -> {Answer ?? "(dismissed)"}";
    }

    public sealed class Phone : IPlatformServices, ISettingsService, INavigationBarInfo
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _uiThread;
        List<Page> _shown = new List<Page>();

        /// <summary>Every exception that reached the UI thread's loop unhandled (on a phone, a crash).</summary>
        public List<Exception> Unhandled { get; } = new List<Exception>();

        /// <summary>Every dialog shown, in order.</summary>
        public List<Dialog> Dialogs { get; } = new List<Dialog>();

        /// <summary>Picks the answer to a dialog (a button text, or null to dismiss); by default the first button.</summary>
        public Func<Dialog, string> AnswerDialog { get; set; } = dialog => dialog.Buttons.FirstOrDefault();

        /// <summary>Called with each page as it is shown.</summary>
        public event Action<Page> PageShown;

        /// <summary>The page on the screen: the top modal page, else the current page of the current tab.</summary>
        public Page ShownPage => Invoke(() =>
        {
            UpdateShownPages();
            return _shown.LastOrDefault();
        });

        /// <summary>Starts the phone with its device language.</summary>
        public Phone(string language = "en-US")
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(language);
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
            Device.PlatformServices = this;
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<ISettingsService>(this);
            DependencyService.RegisterSingleton<INavigationBarInfo>(this);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                var dialog = Show(new Dialog { Title = args.Title, Message = args.Message, Cancel = args.Cancel },
                    new[] { args.Accept, args.Cancel });
                args.SetResult(dialog.Answer != null && dialog.Answer == args.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
            {
                var dialog = Show(new Dialog { Title = args.Title, Cancel = args.Cancel },
                    args.Buttons.Concat(new[] { args.Destruction, args.Cancel }));
                args.SetResult(dialog.Answer);
            });
        }

        Dialog Show(Dialog dialog, IEnumerable<string> buttons)
        {
            dialog.Buttons.AddRange(buttons.Where(b => b != null));
            dialog.Answer = AnswerDialog(dialog);
            lock (Dialogs) Dialogs.Add(dialog);
            Console.WriteLine("[dialog] " + dialog);
            return dialog;
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    lock (Unhandled) Unhandled.Add(exception);
                    Console.WriteLine("[ui] unhandled " + exception);
                }
                if (_queue.Count == 0) UpdateShownPages();
            }
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (!IsInvokeRequired) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception exception) { done.SetException(exception); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Waits until the UI thread has run everything posted so far.</summary>
        public void Settle() => Invoke(() => { });

        /// <summary>
        /// Sends Appearing and Disappearing as a device does: to the pages that came on and went off
        /// the screen since the last look.
        /// </summary>
        void UpdateShownPages()
        {
            var shown = new List<Page>();
            var page = Application.Current?.MainPage;
            for (page = TopModal(page) ?? page; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                shown.Add(page);
            if (shown.SequenceEqual(_shown)) return;
            var previous = _shown;
            _shown = shown;
            foreach (var gone in Enumerable.Reverse(previous).Where(p => !shown.Contains(p))) gone.SendDisappearing();
            foreach (var come in shown.Where(p => !previous.Contains(p)))
            {
                come.IsPlatformEnabled = true;
                come.SendAppearing();
            }
            if (!ReferenceEquals(shown.LastOrDefault(), previous.LastOrDefault()) && shown.Count > 0)
            {
                Console.WriteLine($"[screen] {shown.Last().GetType().Name} \"{shown.Last().Title}\"");
                PageShown?.Invoke(shown.Last());
            }
        }

        /// <summary>The top modal page over the main page or its current tab, or null.</summary>
        public static Page TopModal(Page main) => main?.Navigation.ModalStack.LastOrDefault()
                                                  ?? ((main as TabbedPage)?.CurrentPage)?.Navigation.ModalStack.LastOrDefault();

        /// <summary>Taps a view, or the nearest of its parents that reacts to a tap.</summary>
        public static void Tap(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is IButtonController button && element is VisualElement { IsVisible: true })
                {
                    button.SendClicked();
                    return;
                }
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(view);
                    return;
                }
            }
            Console.WriteLine("nothing to tap there");
        }

        /// <summary>The visible views of a page, top to bottom, list rows and a carousel's current item included.</summary>
        public static IEnumerable<Element> Views(Element element)
        {
            if (element is VisualElement { IsVisible: false }) yield break;
            yield return element;
            var children = element switch
            {
                ListView list => list.TemplatedItems.Cast<Element>(),
                CarouselView { ItemsSource: IList items } carousel when carousel.Position >= 0 && carousel.Position < items.Count =>
                    new[] { ItemView(carousel.ItemTemplate, items[carousel.Position]) },
                _ => ((IElementController)element).LogicalChildren
            };
            foreach (var child in children.ToList())
            foreach (var view in Views(child))
                yield return view;
        }

        static Element ItemView(DataTemplate template, object item)
        {
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            return view;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _uiThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Dark;

        public void BeginInvokeOnMainThread(Action action) => _queue.Add(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        public Ticker CreateTicker() => new HostTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 96,
            NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 16
        };

        /// <summary>Without renderers a view asks for a size from its text, or a fixed box.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? string.Empty;
            var width = Math.Min(Math.Max(text.Length * 8, 40), double.IsInfinity(widthConstraint) ? 400 : widthConstraint);
            return new SizeRequest(new Size(width, 20 * Math.Max(1, Math.Ceiling(text.Length * 8 / Math.Max(width, 1)))));
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Emulator.Record("Launcher: " + uri.AbsoluteUri);

        public void QuitApplication() => Console.WriteLine("[host] quit");

        /// <summary>ISettingsService: the phone opens the app's page in its settings.</summary>
        public void OpenAppSettings() => Xamarin.Essentials.Emulator.Record("Settings: app settings");

        /// <summary>INavigationBarInfo: the host's screen has a 48-unit navigation bar.</summary>
        public int GetNavigationBarHeight() => 48;

        class UiContext : SynchronizationContext
        {
            readonly Phone _phone;
            public UiContext(Phone phone) => _phone = phone;
            public override void Post(SendOrPostCallback d, object state) => _phone.BeginInvokeOnMainThread(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _phone.Invoke(() => d(state));
        }

        class HostTicker : Ticker
        {
            readonly Phone _phone;
            Timer _timer;
            public HostTicker(Phone phone) => _phone = phone;
            protected override void EnableTimer() =>
                _timer = new Timer(_ => _phone.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer() => _timer?.Dispose();
        }

        class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>The app's private file store (image cache), a folder of the device's data folder.</summary>
        class AppStore : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Xamarin.Essentials.Emulator.DataDirectory, "app-store", path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
