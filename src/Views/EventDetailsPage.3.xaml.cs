/*
 * Builds item templates in code for the event details page. One is a tappable section button for
 * notes, and the other is a tappable organizer block with a title and an optional image. Every
 * binding is a property name resolved against each item's binding context, so the item view models
 * must expose those members.
 */
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.Views.Templates;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventDetailsPage : ContentPage
    {
        private DataTemplate CreateNoteTemplate()
        {
            return new DataTemplate(() =>
            {
                var noteButton = new DetailSectionButtonTemplate();

                var tapGesture = new TapGestureRecognizer();
                // Bound by name, so a tap runs ShowNoteCommand on whichever note view model
                // becomes the button's binding context.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NoteViewModel.ShowNoteCommand));
                noteButton.GestureRecognizers.Add(tapGesture);

                return noteButton;
            });
        }

        private DataTemplate CreateOrganizerTemplate()
        {
            return new DataTemplate(() =>
            {
                var organizerLayout = new StackLayout
                {
                    Margin = new Thickness(0, 5)
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(OrganizerViewModel.OpenBrowserCommand));
                // The organizer's own Url is bound as the command parameter, so OpenBrowserCommand
                // receives that item's address on tap.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(OrganizerViewModel.Url));
                organizerLayout.GestureRecognizers.Add(tapGesture);

                var titleLabel = new Label
                {
                    TextColor = GetColorResource("PrimaryTextColor"),
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                titleLabel.SetBinding(Label.TextProperty, nameof(OrganizerViewModel.Title));
                organizerLayout.Children.Add(titleLabel);

                var imageGrid = new Grid
                {
                    Margin = new Thickness(0, 5)
                };
                // When HasImage is false the whole grid is hidden, so its fixed 100-unit row takes
                // no space.
                imageGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(OrganizerViewModel.HasImage));
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });

                // A failed load is retried up to 5 times, 250 ms apart, and decoding is
                // downsampled to the view size.
                var organizerImage = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFit,
                    RetryCount = 5,
                    RetryDelay = 250,
                    DownsampleToViewSize = true
                };
                organizerImage.SetBinding(CachedImage.SourceProperty, nameof(OrganizerViewModel.Image));
                Grid.SetRow(organizerImage, 0);
                imageGrid.Children.Add(organizerImage);

                organizerLayout.Children.Add(imageGrid);

                return organizerLayout;
            });
        }

        private Color GetColorResource(string key)
        {
            // Page resources win over application resources for the same key; either way the
            // stored value must be a Color or the cast throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
