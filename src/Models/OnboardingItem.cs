/*
 * Holds the image source of one onboarding item.
 */
namespace AldaVan.Onstage.Core.Models
{
    public class OnboardingItem
    {
        public string ImageSource { get; set; }
    }
}
