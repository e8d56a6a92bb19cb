/*
 * Builds in code the list cell for one event on the discover page. It has a date column of day,
 * month and year labels and a details column holding an image, a favorites star button, a
 * livestream banner, a title and a location. LoadDataTemplate assembles the view tree and binds
 * its labels, image, command and visibility to properties of the cell's bound item. Every style
 * and converter is fetched through FindResource, which searches parentValues first and then the
 * running application's resources, so parentValues needs to be assigned before LoadDataTemplate
 * runs for element-level resources to be found.
 */
using System.Collections.Generic;
using AldaVan.Onstage.Core.Controls;
using AldaVan.Onstage.Core.Extensions;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views
{
    public partial class DiscoverPage : ContentPage
    {
        private sealed partial class DiscoverEventTemplate
        {
            /// <summary>
            /// Objects searched in array order by FindResource. Entries that are neither a
            /// VisualElement nor an Application are skipped.
            /// </summary>
            internal object[] parentValues;
            internal object root;

            /// <summary>
            /// Creates a new cell and view tree on every call, so rows never share controls. Each
            /// binding path here resolves against the cell's BindingContext, except the livestream
            /// label, which binds to Translator.Instance.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var eventCell = new CustomViewCell();
                // All four color components are zero, so the selected-item background is fully
                // transparent.
                eventCell.SetValue(CustomViewCell.SelectedItemBackgroundColorProperty, new Color(0.0, 0.0, 0.0, 0.0));

                // The Auto column shrinks to the width of the date labels and the Star column
                // takes the rest. The 40-unit bottom margin separates consecutive rows.
                var eventGrid = new Grid { Margin = new Thickness(0.0, 0.0, 0.0, 40.0) };
                eventGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                eventGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                eventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var dateStackLayout = new StackLayout { Padding = new Thickness(15.0, 0.0) };
                Grid.SetRow(dateStackLayout, 0);
                Grid.SetColumn(dateStackLayout, 0);

                var dayLabel = new Label();
                // The three labels format the same EventDate. "dd" always gives two digits, so the
                // 7th shows as 07, and "MMM" gives the current culture's abbreviated month name.
                dayLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:dd}"));
                dayLabel.Style = (Style)FindResource("DayLabelStyle");
                dateStackLayout.Children.Add(dayLabel);

                var monthLabel = new Label();
                monthLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:MMM}"));
                monthLabel.Style = (Style)FindResource("MonthLabelStyle");
                dateStackLayout.Children.Add(monthLabel);

                var yearLabel = new Label();
                yearLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:yyyy}"));
                yearLabel.Style = (Style)FindResource("YearLabelStyle");
                dateStackLayout.Children.Add(yearLabel);

                eventGrid.Children.Add(dateStackLayout);

                var detailsStackLayout = new StackLayout { Padding = new Thickness(10.0, 0.0, 0.0, 0.0) };
                Grid.SetRow(detailsStackLayout, 0);
                Grid.SetColumn(detailsStackLayout, 1);

                var imageGrid = new Grid();
                // The single fixed 185-unit row holds the image, the favorites button and the
                // livestream grid in the same cell, so they overlap and later children are drawn
                // above earlier ones.
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(185.0) });

                // DownsampleToViewSize decodes the image at the view's size rather than at full
                // resolution.
                var eventImage = new CachedImage { Aspect = Aspect.Fill, DownsampleToViewSize = true };
                eventImage.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
                imageGrid.Children.Add(eventImage);

                var favoritesButton = new ImageButton { Source = ImageSource.FromFile("StarIcon") };
                favoritesButton.SetBinding(ImageButton.CommandProperty, new Binding("AddEventToFavoritesCommand"));
                favoritesButton.Style = (Style)FindResource("AddToFavoritesButtonStyle");

                // While IsStored matches the trigger value, these setters switch the icon to the
                // filled star and fix the size at 24 by 24 with a 5-unit margin. When the
                // condition stops holding, the earlier values come back.
                var storedTrigger = new DataTrigger(typeof(ImageButton)) { Binding = new Binding("IsStored"), Value = "true" };
                storedTrigger.Setters.Add(new Setter { Property = ImageButton.SourceProperty, Value = ImageSource.FromFile("StarFilledIcon") });
                storedTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24.0 });
                storedTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24.0 });
                storedTrigger.Setters.Add(new Setter { Property = ImageButton.AspectProperty, Value = Aspect.Fill });
                storedTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5.0) });
                storedTrigger.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 1.0 });
                favoritesButton.Triggers.Add(storedTrigger);
                imageGrid.Children.Add(favoritesButton);

                var livestreamGrid = new Grid();
                // The whole banner is hidden unless the bound IsPremium is true.
                livestreamGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPremium"));
                livestreamGrid.Style = (Style)FindResource("LivestreamGridStyle");
                livestreamGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                livestreamGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                livestreamGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                livestreamGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The negative bottom margin lets this row-1 image extend 12 units below its row.
                var elementImage = new Image
                {
                    Source = ImageSource.FromFile("Elem"),
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(0.0, 0.0, 0.0, -12.0)
                };
                Grid.SetColumn(elementImage, 0);
                Grid.SetRow(elementImage, 1);
                livestreamGrid.Children.Add(elementImage);

                // Both banner images sit in row 0. The left one fills the Star column and the
                // right one the Auto column, whose width follows the livestream label.
                var leftBannerImage = new Image { Source = ImageSource.FromFile("banner_bg"), Aspect = Aspect.Fill };
                Grid.SetColumn(leftBannerImage, 0);
                livestreamGrid.Children.Add(leftBannerImage);

                var rightBannerImage = new Image { Source = ImageSource.FromFile("banner_bg"), Aspect = Aspect.Fill };
                Grid.SetColumn(rightBannerImage, 1);
                livestreamGrid.Children.Add(rightBannerImage);

                var livestreamLabel = new Label();
                // The indexer path looks up the OnstageStreamLong key on Translator.Instance
                // rather than on the cell's item. The result goes through CaseConverter with the
                // "Uppercase" parameter.
                livestreamLabel.SetBinding(Label.TextProperty, new Binding(
                    "[OnstageStreamLong]",
                    converter: (IValueConverter)FindResource("CaseConverter"),
                    converterParameter: "Uppercase",
                    source: Translator.Instance));
                // Shares column 1, row 0 with the right banner image and is added after it, so the
                // text draws on top of that background.
                Grid.SetColumn(livestreamLabel, 1);
                livestreamLabel.Style = (Style)FindResource("LivestreamLabelStyle");
                livestreamGrid.Children.Add(livestreamLabel);

                // Added after the image and the button, so the banner is drawn above them wherever
                // they overlap.
                imageGrid.Children.Add(livestreamGrid);
                detailsStackLayout.Children.Add(imageGrid);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.Style = (Style)FindResource("EventTitleLabelStyle");
                detailsStackLayout.Children.Add(titleLabel);

                var locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, new Binding("Location"));
                locationLabel.Style = (Style)FindResource("EventLocationLabelStyle");
                detailsStackLayout.Children.Add(locationLabel);

                eventGrid.Children.Add(detailsStackLayout);

                eventCell.View = eventGrid;
                return eventCell;
            }

            /// <summary>
            /// Returns the first match and stops searching. An unknown key throws
            /// KeyNotFoundException, which makes LoadDataTemplate fail rather than leave a control
            /// unstyled.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // The null check on Resources keeps an element without a resource
                        // dictionary from stopping the search.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
                            return elementValue;
                        if (parent is Application application && application.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                            return applicationValue;
                    }
                }

                // Reached when parentValues is null or none of its entries holds the key.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var value))
                    return value;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
