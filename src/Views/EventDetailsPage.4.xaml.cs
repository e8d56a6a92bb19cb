/*
 * Handles the rating control's events and builds the sponsor list items in code. Each sponsor item
 * binds to a SponsorViewModel: tapping the item runs its browser command with its Url, and its
 * image area shows only when it has an image. Colours are looked up in the page's resources first,
 * then in the application's.
 */
using System;
using AldaVan.Onstage.Core.ViewModels.Details;
using FFImageLoading.Forms;
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventDetailsPage : ContentPage
    {
        /// <summary>
        /// Handlers write the event value back onto the control; e.Value is converted with en-US so
        /// a string value parses with '.' as the decimal separator whatever the device culture. A
        /// completed change is stored as the event's rating.
        /// </summary>
        private void RatingControlOnValueChangeCompleted(object sender, ValueEventArgs e)
        {
            var sfRating = (SfRating)sender;
            sfRating.Value = Convert.ToDouble(e.Value,
                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            // vm comes from another part of this class. The command receives the double that was
            // just written back to the control.
            vm.RateEventCommand.Execute(sfRating.Value);
        }

        /// <summary>
        /// Only updates the control, so values reported before completion are never sent to the
        /// view model.
        /// </summary>
        private void RatingControlOnValueChanged(object sender, ValueEventArgs e)
        {
            var sfRating = (SfRating)sender;
            sfRating.Value = Convert.ToDouble(e.Value,
                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
        }

        private DataTemplate CreateSponsorTemplate()
        {
            // The factory runs once per item, so each sponsor gets its own layout and tap
            // recognizer, bound to that item's context.
            return new DataTemplate(CreateSponsorView);
        }

        private View CreateSponsorView()
        {
            var sponsorLayout = new StackLayout
            {
                Margin = new Thickness(0, 5)
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SponsorViewModel.OpenBrowserCommand));
            // The tap passes the item's Url as the parameter of OpenBrowserCommand.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(SponsorViewModel.Url));
            sponsorLayout.GestureRecognizers.Add(tapGesture);

            var titleLabel = new Label
            {
                TextColor = (Color)FindStaticResource("PrimaryTextColor"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(SponsorViewModel.Title));
            sponsorLayout.Children.Add(titleLabel);

            var imageGrid = new Grid
            {
                Margin = new Thickness(0, 5)
            };
            // Hiding the grid also removes its fixed 100-unit row, so a sponsor without an image
            // takes no space for one.
            imageGrid.SetBinding(IsVisibleProperty, nameof(SponsorViewModel.HasImage));
            imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });

            var sponsorImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                RetryCount = 5,
                RetryDelay = 250,
                DownsampleToViewSize = true
            };
            sponsorImage.SetBinding(CachedImage.SourceProperty, nameof(SponsorViewModel.Image));
            sponsorImage.SetBinding(IsVisibleProperty, nameof(SponsorViewModel.HasImage));
            Grid.SetRow(sponsorImage, 0);
            imageGrid.Children.Add(sponsorImage);

            sponsorLayout.Children.Add(imageGrid);

            return sponsorLayout;
        }

        private object FindStaticResource(string key)
        {
            // Resources may be null on a page, so it is checked before the lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The application dictionary's indexer throws KeyNotFoundException when the key exists
            // at neither level.
            return Application.Current.Resources[key];
        }
    }
}
