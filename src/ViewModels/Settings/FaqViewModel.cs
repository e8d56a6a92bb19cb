/*
 * Backs the FAQ settings row. Initialization stores fixed Markdown text, a usage guide followed by
 * a numbered question list, in Content, then lets the base class adopt the title parameter. The
 * show command pushes a new FaqViewModel carrying the current Title, and afterwards the base
 * handler records the analytics event.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Services.Navigation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Settings
{
    public class FaqViewModel : BaseSettingViewModel
    {
        public FaqViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// This calls the base constructor directly, and the base resolves the translation service
        /// itself, so both services come from DependencyService.
        /// </summary>
        public FaqViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
        }

        public override async Task InitializeAsync(object parameter = null)
        {
            // The verbatim literal keeps its line breaks, so headings (#), bold questions (**) and
            // the dashed rule sit on their own lines. The text uses typographic quotes; a plain
            // double quote inside it would have to be written twice.
            Content =
                @"# How to use ONSTAGE?
 
1. Download ONSTAGE from App Store or Google Play, free of charge.
2. Allow ONSTAGE mobile app the access to location services and calendar to ensure optimal performance of the app.
3. Make sure your phone is fully charged before the concert.
4. Put your phone on silent mode and enjoy the performance with the app!
 
---------------------------------
 
# FAQ
 
1. **Do I need to register an account in order to use the application?**
There is no registration process. Just download ONSTAGE and you’re ready to go. If the concert which you wish to attend offers “ONSTAGE stream at the venue”, you will be asked to connect your phone to ONSTAGE WiFi at the concert hall (no password).
2. **Is it free or do I have to pay to use the app?** 
ONSTAGE is always free of charge for the audience.
3. **Is ONSTAGE going to work on my smartphone?**
ONSTAGE minimum system requirements: iOS 9 and above for iPhones; for Android devices - operating system version 5 and above.
4. **Can I watch the concert at home using the ONSTAGE mobile app?**
​You can access information about the concerts whenever you want, wherever you are. However, the ONSTAGE stream can only be used by the audience attending the concert. To watch video close-ups of the performance you have to be connected to ONSTAGE WiFi at the concert venue (no password).
5. **Does it require a lot of data transfer?**
​No. If the concert offers “ONSTAGE stream at the venue”, all video data will go through the internal WiFi provided at the venue.
6. **Can I watch reruns of the performance in the application?**
​“ONSTAGE stream at the venue” is a live streaming feature only for the audience attending a concert. Performances are not recorded by ONSTAGE.
";
            await base.InitializeAsync(parameter);
        }

        protected override async Task OnShowSettingCommand()
        {
            // Navigation is awaited before the base call, so the analytics event is recorded only
            // once the push has finished.
            await NavigationService.NavigateToAsync<FaqViewModel>(Title);
            await base.OnShowSettingCommand();
        }
    }
}
