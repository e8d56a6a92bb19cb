/*
 * Constant keys for event settings values; changing a string changes which entry any lookup using
 * that key matches.
 */
namespace AldaVan.Onstage.Core.Dtos
{
    public static class EventSettingsKey
    {
        public const string Questionnaire = "questionnaire";
        public const string Email = "email";
        public const string FacebookUrl = "facebookUrl";
        public const string InstagramUrl = "instagramUrl";
        public const string HasEnglishLanguage = "hasEnglishLanguage";
        public const string LocalLanguageCode = "localLanguageCode";
        public const string BuyTicketUrl = "buyTicketUrl";
    }
}
