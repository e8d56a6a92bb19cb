/*
 * Builds in code a DataTemplate for one event entry on this page. Each view is bound by property
 * name to the entry's binding context, which is expected to be a DiscoverEventViewModel. The
 * layout stacks an image area, with a favorite button and a premium badge over it, above a row
 * that holds a date column and a title column.
 */
using AldaVan.Onstage.Core.ViewModels.Discover;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsAtPlacePage : ContentPage
    {
        private static DataTemplate CreateEventTemplate()
        {
            // The lambda is a factory, so each time the template creates content it gets new views
            // and none are shared between entries.
            return new DataTemplate(() =>
            {
                var image = new Image { Aspect = Aspect.AspectFill };
                image.SetBinding(Image.SourceProperty, nameof(DiscoverEventViewModel.Image));

                var dayLabel = new Label();
                // All three labels bind EventDate and differ only in format: a time of 19:30 on
                // the 7th shows "07" and "19:30", and MMM shows the culture's abbreviated month
                // name.
                dayLabel.SetBinding(Label.TextProperty, nameof(DiscoverEventViewModel.EventDate), stringFormat: "{0:dd}");

                var monthLabel = new Label();
                monthLabel.SetBinding(Label.TextProperty, nameof(DiscoverEventViewModel.EventDate), stringFormat: "{0:MMM}");

                var timeLabel = new Label();
                timeLabel.SetBinding(Label.TextProperty, nameof(DiscoverEventViewModel.EventDate), stringFormat: "{0:HH:mm}");

                var favoriteButton = new ImageButton { BackgroundColor = Color.Transparent };
                // No CommandParameter is bound, so the command receives null when tapped.
                favoriteButton.SetBinding(ImageButton.CommandProperty, nameof(DiscoverEventViewModel.AddEventToFavoritesCommand));

                var premiumBadge = new Frame { Padding = 0 };
                // The badge is shown only while IsPremium is true.
                premiumBadge.SetBinding(VisualElement.IsVisibleProperty, nameof(DiscoverEventViewModel.IsPremium));

                var titleLabel = new Label { FontAttributes = FontAttributes.Bold };
                titleLabel.SetBinding(Label.TextProperty, nameof(DiscoverEventViewModel.Title));

                var locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, nameof(DiscoverEventViewModel.Location));

                // Grid children with no Row or Column set all share cell 0,0, so the button and
                // badge are drawn over the image in the order they are added.
                return new StackLayout
                {
                    Children =
                    {
                        new Grid { Children = { image, favoriteButton, premiumBadge } },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new StackLayout { Children = { dayLabel, monthLabel, timeLabel } },
                                new StackLayout { Children = { titleLabel, locationLabel } }
                            }
                        }
                    }
                };
            });
        }
    }
}
