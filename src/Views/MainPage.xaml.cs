/*
 * Main tabbed page that loads its XAML, puts Android tabs at the bottom and takes tab colors from
 * app resources.
 */
using AldaVan.Onstage.Core.Controls;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace AldaVan.Onstage.Core.Views
{
    public partial class MainPage : ExtendedTabbedPage
    {
        public MainPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(this, ToolbarPlacement.Bottom);
            // Dynamic resource binding updates these colors whenever the named resource keys
            // change at runtime.
            this.SetDynamicResource(UnselectedTabColorProperty, "InactiveTabItemColor");
            this.SetDynamicResource(SelectedTabColorProperty, "ActiveTabItemColor");
        }
    }
}
