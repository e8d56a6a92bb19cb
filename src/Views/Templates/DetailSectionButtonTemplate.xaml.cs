/*
 * Code-behind for a content view whose layout is defined in XAML compiled at build time.
 */
using AldaVan.Onstage.Core.ViewModels.Details;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailSectionButtonTemplate : ContentView
    {
        public DetailSectionButtonTemplate()
        {
            // Builds the XAML-defined child elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
