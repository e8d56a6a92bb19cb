// The start command: does the platform head's part only (starts the host stand-in, creates the real App,
// sends start) and prints what the app shows. Options: see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
            phone.PageShown += page => phone.BeginInvokeOnMainThread(() => Console.WriteLine(Describe(page)));
            var app = phone.Invoke(() => new App());
            phone.Invoke(app.SendStart);
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            phone.Settle();
            Console.WriteLine(Describe(phone.ShownPage));
            phone.Invoke(app.SendSleep);
            return 0;
        }

        /// <summary>The texts a page shows, top to bottom, with each list's rows.</summary>
        public static string Describe(Page page)
        {
            if (page == null) return "(no page)";
            var lines = new List<string> { $"== {page.GetType().Name} \"{page.Title}\"" };
            for (var parent = page.Parent; parent != null; parent = parent.Parent)
                if (parent is TabbedPage tabbed)
                    lines.Add("  tabs: " + string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? $"[{c.Title}]" : c.Title)));
            void Walk(Element element, string indent)
            {
                if (element is VisualElement visual && !visual.IsVisible) return;
                switch (element)
                {
                    case Label label:
                        var text = label.FormattedText?.ToString() ?? label.Text;
                        if (!string.IsNullOrWhiteSpace(text)) lines.Add(indent + text.Trim());
                        return;
                    case ListView list:
                        foreach (var cell in list.TemplatedItems.OfType<ViewCell>())
                        {
                            lines.Add(indent + "- row");
                            Walk(cell.View, indent + "  ");
                        }
                        return;
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child, indent);
            }
            Walk(page, "  ");
            return string.Join(Environment.NewLine, lines);
        }
    }
}
