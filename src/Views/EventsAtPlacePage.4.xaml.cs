/*
 * Builds the visual tree for one event row in code: a CustomViewCell holding a two-column grid,
 * with the event date stacked on the left and an image, title and location on the right. Each
 * label and control binds to properties of the row's binding context (EventDate, Image, IsStored,
 * IsPremium, Title, Location, AddEventToFavoritesCommand). Styles come from dynamic resources, so
 * they update when the resource dictionaries change. LoadDataTemplate returns a new cell on each
 * call. FindResource resolves the one static lookup, the case converter, from the application
 * resources.
 */
using AldaVan.Onstage.Core.Controls;
using AldaVan.Onstage.Core.Extensions;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventsAtPlacePage
    {
        private sealed partial class EventItemTemplate
        {
            internal object[] parentValues;
            internal object root;

            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();
                // The selected-row background follows the "BackgroundColor" resource and changes
                // whenever that resource is replaced.
                cell.SetDynamicResource(CustomViewCell.SelectedItemBackgroundColorProperty, "BackgroundColor");

                // The 40-unit bottom margin is the only spacing between consecutive rows.
                var outerGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 40)
                };
                // The Auto column shrinks to the width of the date stack, and the Star column
                // gives all remaining width to the details.
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var dateStack = new StackLayout
                {
                    Padding = new Thickness(15, 0)
                };
                Grid.SetRow(dateStack, 0);
                Grid.SetColumn(dateStack, 0);

                var dayLabel = new Label();
                // The three labels format the same EventDate with different patterns. For a day of
                // 7 they show "07", then the abbreviated month name for the current culture, then
                // the four-digit year.
                dayLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:dd}"));
                dayLabel.SetDynamicResource(VisualElement.StyleProperty, "DayLabelStyle");
                dateStack.Children.Add(dayLabel);

                var monthLabel = new Label();
                monthLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:MMM}"));
                monthLabel.SetDynamicResource(VisualElement.StyleProperty, "MonthLabelStyle");
                dateStack.Children.Add(monthLabel);

                var yearLabel = new Label();
                yearLabel.SetBinding(Label.TextProperty, new Binding("EventDate", stringFormat: "{0:yyyy}"));
                yearLabel.SetDynamicResource(VisualElement.StyleProperty, "YearLabelStyle");
                dateStack.Children.Add(yearLabel);

                outerGrid.Children.Add(dateStack);

                var detailsStack = new StackLayout
                {
                    Padding = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(detailsStack, 0);
                Grid.SetColumn(detailsStack, 1);

                var imageGrid = new Grid();
                // This single fixed row of 135 units holds the image, the favorite button and the
                // livestream overlay together in row 0, column 0. They overlap, and each child
                // added later is drawn on top of the earlier ones.
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(135) });

                var eventImage = new CachedImage
                {
                    Aspect = Aspect.AspectFill
                };
                eventImage.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
                imageGrid.Children.Add(eventImage);

                var favoriteButton = new ImageButton
                {
                    Source = ImageSource.FromFile("StarIcon")
                };
                favoriteButton.SetBinding(ImageButton.CommandProperty, new Binding("AddEventToFavoritesCommand"));
                favoriteButton.SetDynamicResource(VisualElement.StyleProperty, "AddToFavoritesButtonStyle");

                // When IsStored matches "true", these setters swap the outline star for the filled
                // one and force a 24x24 size with Fill aspect. When the binding stops matching,
                // the setters are undone and the button goes back to its style and plain icon.
                var storedTrigger = new DataTrigger(typeof(ImageButton))
                {
                    Binding = new Binding("IsStored"),
                    Value = "true"
                };
                storedTrigger.Setters.Add(new Setter { Property = ImageButton.SourceProperty, Value = ImageSource.FromFile("StarFilledIcon") });
                storedTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
                storedTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
                storedTrigger.Setters.Add(new Setter { Property = ImageButton.AspectProperty, Value = Aspect.Fill });
                favoriteButton.Triggers.Add(storedTrigger);
                imageGrid.Children.Add(favoriteButton);

                var livestreamGrid = new Grid();
                // The whole overlay appears only for rows whose IsPremium binding is true.
                livestreamGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPremium"));
                livestreamGrid.SetDynamicResource(VisualElement.StyleProperty, "LivestreamGridStyle");
                livestreamGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                livestreamGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                livestreamGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                livestreamGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // The negative bottom margin lets this image extend 12 units past the bottom of
                // row 1.
                var elementImage = new Image
                {
                    Source = ImageSource.FromFile("Elem"),
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(0, 0, 0, -12)
                };
                Grid.SetColumn(elementImage, 0);
                Grid.SetRow(elementImage, 1);
                livestreamGrid.Children.Add(elementImage);

                // The same background image fills row 0 in both columns, so the banner spans the
                // full overlay width behind the label.
                var bannerLeft = new Image
                {
                    Source = ImageSource.FromFile("banner_bg"),
                    Aspect = Aspect.Fill
                };
                Grid.SetColumn(bannerLeft, 0);
                livestreamGrid.Children.Add(bannerLeft);

                var bannerRight = new Image
                {
                    Source = ImageSource.FromFile("banner_bg"),
                    Aspect = Aspect.Fill
                };
                Grid.SetColumn(bannerRight, 1);
                livestreamGrid.Children.Add(bannerRight);

                var livestreamLabel = new Label();
                // The path is an indexer lookup on Translator.Instance rather than on the row's
                // data, passed through the case converter with "Uppercase". If FindResource
                // returns null, or the resource is not an IValueConverter, the binding runs with
                // no converter.
                livestreamLabel.SetBinding(Label.TextProperty, new Binding(
                    "[OnstageStreamLong]",
                    converter: FindResource("CaseConverter") as IValueConverter,
                    converterParameter: "Uppercase",
                    source: Translator.Instance));
                // The label sits in row 0, column 1, on top of the right banner image, which was
                // added earlier.
                Grid.SetColumn(livestreamLabel, 1);
                livestreamLabel.SetDynamicResource(VisualElement.StyleProperty, "LivestreamLabelStyle");
                livestreamGrid.Children.Add(livestreamLabel);

                imageGrid.Children.Add(livestreamGrid);
                detailsStack.Children.Add(imageGrid);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "EventTitleLabelStyle");
                detailsStack.Children.Add(titleLabel);

                var locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, new Binding("Location"));
                locationLabel.SetDynamicResource(VisualElement.StyleProperty, "EventLocationLabelStyle");
                detailsStack.Children.Add(locationLabel);

                outerGrid.Children.Add(detailsStack);

                // The returned object is the cell itself, with the outer grid as its content.
                cell.View = outerGrid;
                return cell;
            }

            /// <summary>
            /// Only the application-level dictionary is searched, not page or element resources. It
            /// returns null when there is no current Application, no Resources, or no entry for the
            /// key.
            /// </summary>
            private static object FindResource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
