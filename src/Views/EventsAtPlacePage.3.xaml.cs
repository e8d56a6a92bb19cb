using AldaVan.Onstage.Core.ViewModels.MainPages;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsAtPlacePage : ContentPage
    {
        public EventsAtPlacePage()
        {
            // Builds the XAML controls; bindings expect an EventsAtPlaceViewModel BindingContext
            // set elsewhere.
            InitializeComponent();
        }
    }
}
