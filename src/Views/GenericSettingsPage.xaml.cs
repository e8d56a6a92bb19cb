using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    /// <summary>
    /// Shows one setting's title and its Markdown text; the view model is initialised by the
    /// navigation service before the page is pushed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericSettingsPage : ContentPage
    {
        public GenericSettingsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
