/*
 * Message key constant whose string value equals its own identifier.
 */
namespace AldaVan.Onstage.Core
{
    public static class MessageKey
    {
        public const string SHOW_NOTIFICATION = "SHOW_NOTIFICATION";
    }
}
