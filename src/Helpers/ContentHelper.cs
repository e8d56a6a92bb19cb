namespace AldaVan.Onstage.Core.Helpers
{
    public static class ContentHelper
    {
        /// <summary>
        /// Wraps HTML content into a page in the app's colours and font; the content sits in an
        /// element with the given id. Null content gives an empty body.
        /// </summary>
        public static string PrepareHTMLContent(string html, string id) =>
            "<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"/>" +
            "<style>body{margin:0;background-color:#091921;color:#FDF8EF;font-family:'Open Sans',sans-serif;font-size:15px;}" +
            "a{color:#CDD23A;}</style></head>" +
            $"<body><div id=\"{id}\">{html ?? string.Empty}</div></body></html>";
    }
}
