using System;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.Navigation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Settings
{
    /// <summary>
    /// Settings screen that shows the terms of use as a fixed Markdown string; the text is set on
    /// every initialization rather than loaded from a service.
    /// </summary>
    public class TermsOfServiceViewModel : BaseSettingViewModel
    {
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Constructor for callers that supply the services directly, such as a container or tests.
        /// </summary>
        public TermsOfServiceViewModel(INavigationService navigationService,
            IDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Parameterless constructor so the screen can be created without injection; both services
        /// are pulled from the Xamarin.Forms DependencyService, which must have them registered
        /// first.
        /// </summary>
        public TermsOfServiceViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
            _dialogService = DependencyService.Resolve<IDialogService>();
        }
        /// <summary>
        /// Content is assigned before the base initialization runs, so anything the base does on
        /// initialize already sees the terms text.
        /// </summary>
        public override async Task InitializeAsync(object parameter = default)
        {
            try
            {
                // The text is Markdown: "#" marks the heading and "\n" separates the numbered
                // clauses, so the line breaks must stay for it to render as a list.
                Content = "# Terms and Conditions of Use - ONSTAGE\n \n1. The owner of the ONSTAGE mobile application, hereinafter referred to as the \"Application\", and the data administrator is Northwind Events Ltd. (limited liability company) with its registered office in Warsaw, address: Example Street 1, 00-000 Warsaw, entered into register of enterprises kept by the District Court for the capital city of Warsaw, 12th Commercial Division of the National Court Register, under KRS No. (National Court Register No.) 0000000000, REGON No. (Statistical ID No.) 000000000, NIP No. (Tax ID No. 0000000000, hereinafter referred to as the \"Service Provider.\"\n2. Event Organizer - direct client of the ONSTAGE application who publishes content in the Application.\n3. Event - single record in the Application containing information about a specific concert/event which took place in a defined place and time.\n4. Terms and Conditions are intended for all Users of the Application, who are defined as the persons who download the Application from Google Play and AppStore and use the content published in the Application. Every User can access the Terms and Conditions at any time by following the link \"Terms and Conditions\" in the Application website and by entering the \"Terms and Condition\" tab in the Application.\n5. The content published in the Application is purely informational in character and is not binding as a commercial offer. The Service Provider is not responsible for the correctness and completeness of the content published in the Application.\n6. The Service Provider will not be responsible in any manner for any damages caused to the User due to the fact that the User acts on the basis of the content published in the Application.\n7. The Service Provider and the Event Organizers may, though the use of the Application, introduce changes to the information and content presented in the Application at any time and without prior notice.\n8. Copyright of photos and content presented in the Application belongs to the Event Organizers. The Service Provider is not responsible for potential infringement of economic or moral copyrights resulting from an unlawful publication of content in the Application by Event Organizers.\n9. The Service Provider does not sell tickets. Event Organizers are responsible for all aspects of ticket sales.\n10. The proprietary copyrights to the graphic elements of the Application, including the logo which is a registered trademark, the layout and the composition of these elements used in the Application belong to the Service Provider. The content published by Event Organizers does not fall under this rule. Users are forbidden to use graphic elements and their layout and composition and the content which is the subject of the rights of the Service Provider, with the exception of banners promoting ONSTAGE or situations described in these Terms and Conditions or if the Service Provider consents to their use.\n11. The User acknowledges that any actions resulting in or intending to violate the Terms and Conditions of use of the Application described in these Terms and Conditions constitute an infringement of the law and of the provisions of these Terms and Conditions.\n12. The User of the Application is obliged to:\n    - use the Application in a manner which will not interfere with its functioning\n    - use the application in a manner consistent with the provisions in force in the Republic of Poland, with the provisions of the Terms and Conditions, as well as with the general principles of using the Internet.\n13. If any provision of the Terms and Conditions is ruled as invalid by a legally binding court decision, the remaining provisions will remain in force.\n14. The matters not covered by the Terms and Conditions will be governed by Polish law.\n";
                await base.InitializeAsync(parameter);
            }
            catch (Exception ex)
            {
                // Errors are passed to the shared handler and then rethrown, so the caller still
                // sees the failure and no partial initialization is reported as success.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Opens this screen from the settings list, then lets the base run its own show-setting
        /// steps.
        /// </summary>
        protected override async Task OnShowSettingCommand()
        {
            try
            {
                // Navigation happens before the base call, so any base behaviour runs after the
                // terms page has been pushed.
                await NavigationService.NavigateToAsync<TermsOfServiceViewModel>(Title);
                await base.OnShowSettingCommand();
            }
            catch (Exception ex)
            {
                // Same report-then-rethrow rule as initialization.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
