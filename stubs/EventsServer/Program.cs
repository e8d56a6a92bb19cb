// Stand-in for the app's events API server: answers every route of the app's IEventService from
// data/events.json and serves the PDF notes under data/notes. Addresses in the data that start with "/"
// are answered as addresses on this server. Start: dotnet run --project stubs/EventsServer -- [port]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Onstage.EventsServer
{
    public static class Server
    {
        const int PageSize = 10;

        public static void Main(string[] args)
        {
            var app = Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("Events API stand-in listening on " + app.Urls.First());
            app.WaitForShutdown();
        }

        /// <summary>Starts the server on 127.0.0.1 at the given port (0: any free port).</summary>
        public static WebApplication Start(int port)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            var dataDirectory = Path.Combine(AppContext.BaseDirectory, "data");
            var events = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDirectory, "events.json"))).AsArray()
                .Select(e => e.AsObject()).ToList();

            // Like the API gateway, every event route wants the subscription key header.
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/api") && !context.Request.Headers.ContainsKey("Ocp-Apim-Subscription-Key"))
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                else
                    await next();
            });

            app.MapGet("/api/warmup", () => Results.Ok());

            app.MapGet("/api/event/discover", (HttpContext http, double latitude, double longitude, int? skip) =>
                Answer(http, events.OrderBy(e => Distance(e, latitude, longitude)).ThenBy(e => (string)e["eventDate"])
                    .Skip(skip ?? 0).Take(PageSize)));

            app.MapGet("/api/event/client/{clientId}/{eventId}", (HttpContext http, string clientId, string eventId) =>
            {
                var found = events.FirstOrDefault(e => (string)e["clientId"] == clientId && (string)e["eventId"] == eventId);
                return found == null ? Results.NotFound() : Answer(http, new[] { found }, single: true);
            });

            app.MapGet("/api/event/client/{clientId}", (HttpContext http, string clientId) =>
                Answer(http, events.Where(e => (string)e["clientId"] == clientId)));

            app.MapGet("/api/event/location", (HttpContext http, string location) =>
                Answer(http, events.Where(e => new[] { "place", "placeEN", "location", "locationEN" }
                    .Any(k => string.Equals((string)e[k], location, StringComparison.OrdinalIgnoreCase)))));

            app.MapPost("/api/event/favourites", async (HttpContext http) =>
            {
                var wanted = await JsonSerializer.DeserializeAsync<List<JsonObject>>(http.Request.Body) ?? new List<JsonObject>();
                return Answer(http, events.Where(e => wanted.Any(w =>
                    string.Equals((string)w["clientId"] ?? (string)w["ClientId"], (string)e["clientId"]) &&
                    string.Equals((string)w["eventId"] ?? (string)w["EventId"], (string)e["eventId"]))));
            });

            app.MapGet("/api/event/search", (HttpContext http, string searchText) =>
            {
                var words = (searchText ?? string.Empty).Replace("*", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return Answer(http, events.Where(e => words.Length > 0 && words.All(w => SearchableTexts(e)
                    .Any(t => t.Contains(w, StringComparison.CurrentCultureIgnoreCase)))));
            });

            app.MapGet("/api/event/suggestions", (string term) =>
                Results.Json(events.SelectMany(SearchableTexts).Distinct()
                    .Where(t => !string.IsNullOrWhiteSpace(term) && t.Contains(term, StringComparison.CurrentCultureIgnoreCase))
                    .OrderBy(t => t).Take(PageSize)));

            app.MapGet("/notes/{file}", (string file) =>
            {
                var path = Path.Combine(dataDirectory, "notes", Path.GetFileName(file));
                return File.Exists(path) ? Results.File(path, "application/pdf") : Results.NotFound();
            });

            app.Start();
            return app;
        }

        static IEnumerable<string> SearchableTexts(JsonObject e) =>
            new[] { "title", "titleEN", "place", "placeEN", "city", "cityEN", "location", "locationEN" }
                .Select(k => (string)e[k])
                .Concat(e["artists"].AsArray().Select(a => (string)a["title"]))
                .Where(t => !string.IsNullOrWhiteSpace(t));

        /// <summary>Great-circle distance in kilometres from the event's place to the given point.</summary>
        static double Distance(JsonObject e, double latitude, double longitude)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var (lat1, lon1) = (Radians((double)e["latitude"]), Radians((double)e["longitude"]));
            var (lat2, lon2) = (Radians(latitude), Radians(longitude));
            var a = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>Sends the events with every address that starts with "/" made absolute on this server.</summary>
        static IResult Answer(HttpContext http, IEnumerable<JsonObject> found, bool single = false)
        {
            var origin = $"{http.Request.Scheme}://{http.Request.Host}";
            var text = new JsonArray(found.Select(e => e.DeepClone()).ToArray()).ToJsonString()
                .Replace("\":\"/", "\":\"" + origin + "/").Replace("\",\"/", "\",\"" + origin + "/").Replace("[\"/", "[\"" + origin + "/");
            if (single) text = JsonNode.Parse(text).AsArray()[0].ToJsonString();
            return Results.Text(text, "application/json");
        }
    }
}
