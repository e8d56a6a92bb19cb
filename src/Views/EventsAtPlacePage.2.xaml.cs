/*
 * Builds this page's styles and data-bound list layout in code, then sets it as content.
 */
using Xamarin.Forms;
using Xamarin.Forms.DebugRainbows;
using AldaVan.Onstage.Core.Converters;
using AldaVan.Onstage.Core.Views.Styles;

namespace AldaVan.Onstage.Core.Views {
    public partial class EventsAtPlacePage : ContentPage {
        /// <summary>
        /// Styles are created before the views that reference them.
        /// </summary>
        private void InitializeComponent() {
            var caseConverter = new StringCaseConverter ();
            this.SetValue (DebugRainbow.IsDebugProperty, false);
            this.Resources.Add ("CaseConverter", caseConverter);
            this.Resources.Add (new Style (typeof(Grid)) {
                Setters = {
                    new Setter { Property = Grid.RowSpacingProperty, Value = 0d },
                    new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d },
                },
            });
            this.Resources.Add ("DayLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = 38d },
                },
            });
            this.Resources.Add ("MonthLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (0, -12, 0, 0) },
                },
            });
            this.Resources.Add ("YearLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (0, -8, 0, 0) },
                },
            });
            this.Resources.Add ("AddToFavoritesButtonStyle", new Style (typeof(ImageButton)) {
                Setters = {
                    new Setter { Property = ImageButton.AspectProperty, Value = Aspect.AspectFill },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (5) },
                },
            });
            this.Resources.Add ("LivestreamGridStyle", new Style (typeof(Grid)) {
                Setters = {
                    new Setter { Property = Grid.RowSpacingProperty, Value = 0d },
                    new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 18d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (-8, 0, 0, 20) },
                },
            });
            this.Resources.Add ("LivestreamLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.FontSizeProperty, Value = 10d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (0, 1, 12, 1) },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                },
            });
            this.Resources.Add ("EventTitleLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Muli },
                    new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["PrimaryTextColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.LineHeightProperty, Value = 0.9 },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (0) },
                },
            });
            this.Resources.Add ("EventLocationLabelStyle", new Style (typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = Fonts.OpenSans },
                    new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["SecondaryTextColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 13d },
                },
            });
            var navigateBackButtonStyle = new Style (typeof(ImageButton)) {
                Setters = {
                    new Setter { Property = ImageButton.AspectProperty, Value = Aspect.AspectFit },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness (10, 0, 10, 0) },
                },
            };
            this.Resources.Add ("NavigateBackButtonStyle", navigateBackButtonStyle);

            var stackLayout = new StackLayout { Margin = new Thickness (10) };

            var headerGrid = new Grid ();
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

            var backButton = new ImageButton {
                VerticalOptions = LayoutOptions.Center,
                Source = "ArrowLeftIcon",
                Style = navigateBackButtonStyle,
            };
            Grid.SetColumn (backButton, 0);
            backButton.SetBinding (ImageButton.CommandProperty, "BackCommand");
            headerGrid.Children.Add (backButton);

            var headerLabel = new Label {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)Application.Current.Resources["HeaderLabelStyle"],
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness (0, 0, 0, 10) : new Thickness (0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
            };
            Grid.SetColumn (headerLabel, 1);
            headerLabel.SetBinding (Label.TextProperty, new Binding ("Place", converter: caseConverter, converterParameter: "Uppercase"));
            headerGrid.Children.Add (headerLabel);
            stackLayout.Children.Add (headerGrid);

            var busyIndicator = new ActivityIndicator ();
            busyIndicator.SetBinding (ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding (VisualElement.IsVisibleProperty, "IsBusy");
            stackLayout.Children.Add (busyIndicator);

            var eventsListView = new ListView ();
            eventsListView.SetBinding (ListView.ItemsSourceProperty, "Events");
            eventsListView.SetBinding (VisualElement.IsVisibleProperty, "IsVisible");
            eventsListView.ItemSelected += ListView_OnItemSelected;
            eventsListView.IsPullToRefreshEnabled = true;
            eventsListView.SetBinding (ListView.IsRefreshingProperty, "IsRefreshing");
            eventsListView.SetBinding (ListView.RefreshCommandProperty, "RefreshCommand");
            eventsListView.Style = (Style)Application.Current.Resources["BaseListStyle"];

            var templateLoader = new EventItemTemplate { root = this };
            var itemTemplate = new DataTemplate (templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, eventsListView, stackLayout, this };
            eventsListView.ItemTemplate = itemTemplate;
            stackLayout.Children.Add (eventsListView);

            this.Content = stackLayout;
        }
    }
}
