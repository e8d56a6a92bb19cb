/*
 * Storage key names, whose values are camel-case and end in "Key".
 */
namespace AldaVan.Onstage.Core
{
    public static class StorageKey
    {
        public const string ConnectedToSSIDKey = "connectedToSSIDKey";
        public const string StreamUrlsKey = "streamUrlsKey";
    }
}
