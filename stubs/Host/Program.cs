// The start command: does the platform head's part only (starts the host stand-in, creates the real App,
// sends start) and prints what the app shows. Options: see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using AldaVan.Onstage.Core;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Onstage.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i < args.Length; i++)
                options[args[i].TrimStart('-')] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "true";

            if (options.TryGetValue("device-dir", out var dir)) Emulator.DataDirectory = dir;
            if (options.TryGetValue("api", out var api)) Preferences.Set("ApiEndpoint", api);
            if (options.TryGetValue("position", out var position))
            {
                var parts = position.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                Emulator.Position = new Location(parts[0], parts[1]);
            }
            if (options.ContainsKey("offline")) Emulator.NetworkAccess = NetworkAccess.None;
            if (options.ContainsKey("deny-location")) Emulator.PermissionAnswer = _ => PermissionStatus.Denied;
            var seconds = options.TryGetValue("seconds", out var s) ? int.Parse(s, CultureInfo.InvariantCulture) : 10;

            var phone = new Phone();
            if (options.TryGetValue("calendars", out var calendars))
                Plugin.Calendars.CrossCalendars.Device.Calendars.AddRange(calendars.Split(',').Select(name =>
                    new Plugin.Calendars.Abstractions.Calendar { Name = name }));
            var interactive = options.ContainsKey("interactive");
            if (interactive)
                phone.AnswerDialog = dialog =>
                {
                    Console.WriteLine($"[dialog] {dialog.Title}: {dialog.Message} [{string.Join(" | ", dialog.Buttons)}] answer? ");
                    var answer = Console.ReadLine()?.Trim();
                    return dialog.Buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
                };
            phone.PageShown += page => phone.BeginInvokeOnMainThread(() => Console.WriteLine(Describe(page)));
            var app = phone.Invoke(() => new App());
            phone.Invoke(app.SendStart);
            if (interactive)
                for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
                    Do(phone, app, line.Trim());
            else
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
            phone.Settle();
            Console.WriteLine(Describe(phone.ShownPage));
            phone.Invoke(app.SendSleep);
            return 0;
        }

        /// <summary>Does what a person does on the screen: one command a line (see README).</summary>
        static void Do(Phone phone, App app, string command)
        {
            var (verb, argument) = command.Contains(' ') ? (command[..command.IndexOf(' ')], command[(command.IndexOf(' ') + 1)..]) : (command, "");
            if (verb == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                return;
            }
            try
            {
                phone.Invoke(() => Act(phone, app, verb, argument));
            }
            catch (Exception exception)
            {
                Console.WriteLine($"cannot {command}: {exception.Message}");
            }
        }

        static void Act(Phone phone, App app, string verb, string argument)
        {
            var page = phone.ShownPage;
            var list = Phone.Views(page).OfType<ListView>().FirstOrDefault();
            switch (verb)
            {
                case "show": Console.WriteLine(Describe(page)); break;
                case "tab": ((TabbedPage)app.MainPage).CurrentPage = ((TabbedPage)app.MainPage).Children[int.Parse(argument)]; break;
                case "row": list?.NotifyRowTapped(int.Parse(argument), null); break;
                case "more": list?.SendCellAppearing(list.TemplatedItems.Last()); break;
                case "refresh": list?.BeginRefresh(); break;
                case "search":
                    var searchBar = Phone.Views(page).OfType<SearchBar>().First();
                    searchBar.Text = argument;
                    if (argument.Length > 0) ((ISearchBarController)searchBar).OnSearchButtonPressed();
                    break;
                case "rate": Phone.Views(page).OfType<Syncfusion.SfRating.XForms.SfRating>().First().Rate(double.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "tap":
                    var nth = Regex.Match(argument, @"^(.*?)\s+#(\d+)$");
                    var text = nth.Success ? nth.Groups[1].Value : argument;
                    Phone.Tap(Phone.Views(page).Where(v => string.Equals(TextOf(v), text, StringComparison.OrdinalIgnoreCase))
                        .Skip(nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0).FirstOrDefault());
                    break;
                case "back":
                    var modal = Phone.TopModal(app.MainPage);
                    if (modal == null) page.Navigation.PopAsync();
                    else if (!modal.SendBackButtonPressed()) modal.Navigation.PopModalAsync();
                    break;
                case "sleep": app.SendSleep(); break;
                case "resume": app.SendResume(); break;
                default: Console.WriteLine("commands: show, tab N, row N, more, refresh, search TEXT, rate N, tap TEXT [#N], back, sleep, resume, wait SECONDS, quit"); break;
            }
        }

        /// <summary>What a view shows a person: its text, an icon's or image's name, a web page, a document or a rating.</summary>
        static string TextOf(Element element) => element switch
        {
            Label label => (label.FormattedText?.ToString() ?? label.Text)?.Trim(),
            Button button => button.Text,
            ImageButton { Source: FileImageSource file } => $"[{file.File}]",
            BoxView box when box.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap => $"[{tap.CommandParameter ?? "close"}]",
            Image { Source: FileImageSource file } => "image " + file.File,
            Image { Source: UriImageSource uri } => "image " + uri.Uri,
            WebView { Source: UrlWebViewSource url } => "web " + url.Url,
            WebView { Source: HtmlWebViewSource html } => "web: " + Regex.Replace(WebUtility.HtmlDecode(
                Regex.Replace(html.Html ?? "", @"<(style|script)\b.*?</\1>|<[^>]*>", " ", RegexOptions.Singleline)), @"\s+", " ").Trim(),
            Syncfusion.SfPdfViewer.XForms.SfPdfViewer { LoadedDocument: { } document } => $"pdf {document.Length} bytes",
            Syncfusion.SfRating.XForms.SfRating rating => $"rating {rating.Value} of {rating.ItemCount}",
            _ => null
        };

        /// <summary>The texts a page shows, top to bottom (list rows marked), for a person to read.</summary>
        public static string Describe(Page page)
        {
            if (page == null) return "(no page)";
            var lines = new List<string> { $"== {page.GetType().Name} \"{page.Title}\"" };
            for (var parent = page.Parent; parent != null; parent = parent.Parent)
                if (parent is TabbedPage tabbed)
                    lines.Add("  tabs: " + string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? $"[{c.Title}]" : c.Title)));
            foreach (var view in Phone.Views(page))
            {
                if (view is ViewCell) lines.Add("  - row");
                var text = TextOf(view);
                if (!string.IsNullOrWhiteSpace(text)) lines.Add("    " + text);
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
