/*
 * Builds the page's visual tree in code. It registers converters and styles as page resources,
 * then lays out a header (hidden notice banner, search bar), a busy indicator, a pull-to-refresh
 * event list and a stream button.
 */
namespace AldaVan.Onstage.Core.Views
{
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using AldaVan.Onstage.Core.Converters;
    using AldaVan.Onstage.Core.Extensions;
    using AldaVan.Onstage.Core.Models;
    using AldaVan.Onstage.Core.ViewModels.Discover;
    using AldaVan.Onstage.Core.ViewModels.MainPages;
    using AldaVan.Onstage.Core.Views.Styles;


    public partial class DiscoverPage : ContentPage
    {
        private Grid NotificationsContainer;
        private Label NotificationLabel;
        private SearchBar SearchBar;
        private ListView listView;

        private void InitializeComponent()
        {
            BackgroundColor = (Color)LookupResource("BackgroundColor");

            var caseConverter = new StringCaseConverter();
            Resources.Add("CaseConverter", caseConverter);
            Resources.Add("SelectionChangedEventArgsConverter", new SelectionChangedEventArgsToValueConverter());
            Resources.Add("ValueChangedEventArgsConverter", new ValueChangedEventArgsToValueConverter());

            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            gridStyle.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d });
            Resources.Add(gridStyle);

            var dayLabelStyle = new Style(typeof(Label));
            dayLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto });
            dayLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            dayLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 38d });
            Resources.Add("DayLabelStyle", dayLabelStyle);

            var monthLabelStyle = new Style(typeof(Label));
            monthLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto });
            monthLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            monthLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            monthLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, -12, 0, 0) });
            Resources.Add("MonthLabelStyle", monthLabelStyle);

            var yearLabelStyle = new Style(typeof(Label));
            yearLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Roboto });
            yearLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            yearLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            yearLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, -8, 0, 0) });
            Resources.Add("YearLabelStyle", yearLabelStyle);

            var addToFavoritesButtonStyle = new Style(typeof(ImageButton));
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = ImageButton.AspectProperty, Value = Aspect.AspectFill });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
            addToFavoritesButtonStyle.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 1d });
            Resources.Add("AddToFavoritesButtonStyle", addToFavoritesButtonStyle);

            var livestreamGridStyle = new Style(typeof(Grid));
            livestreamGridStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            livestreamGridStyle.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d });
            livestreamGridStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            livestreamGridStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End });
            livestreamGridStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 18d });
            livestreamGridStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(-8, 0, 0, 20) });
            Resources.Add("LivestreamGridStyle", livestreamGridStyle);

            var livestreamLabelStyle = new Style(typeof(Label));
            livestreamLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            livestreamLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 10d });
            livestreamLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 1, 12, 1) });
            livestreamLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            livestreamLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            Resources.Add("LivestreamLabelStyle", livestreamLabelStyle);

            var eventTitleLabelStyle = new Style(typeof(Label));
            eventTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.Muli });
            eventTitleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = LookupResource("PrimaryTextColor") });
            eventTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            eventTitleLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = 0.9 });
            eventTitleLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            Resources.Add("EventTitleLabelStyle", eventTitleLabelStyle);

            var eventLocationLabelStyle = new Style(typeof(Label));
            eventLocationLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.OpenSans });
            eventLocationLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = LookupResource("SecondaryTextColor") });
            eventLocationLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
            Resources.Add("EventLocationLabelStyle", eventLocationLabelStyle);

            var searchBarStyle = new Style(typeof(SearchBar));
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.FontSizeProperty, Value = 16d });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.TextColorProperty, Value = LookupResource("PrimaryTextColor") });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.FontFamilyProperty, Value = Fonts.Roboto });
            searchBarStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.PlaceholderColorProperty, Value = LookupResource("PrimaryTextColor") });
            searchBarStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Resources.Add("SearchBarStyle", searchBarStyle);

            var content = new Grid
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(0, 0, 0, 50) : default(Thickness)
            };
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var header = new StackLayout();
            Grid.SetRow(header, 0);

            NotificationsContainer = new Grid { IsVisible = false };
            NotificationsContainer.Children.Add(new BoxView { Color = Color.Yellow, Opacity = 0.6 });
            NotificationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            NotificationsContainer.Children.Add(NotificationLabel);
            header.Children.Add(NotificationsContainer);

            SearchBar = new SearchBar
            {
                Style = searchBarStyle,
                CancelButtonColor = (Color)LookupResource("PrimaryTextColor")
            };
            SearchBar.SetBinding(SearchBar.PlaceholderProperty, new Binding("[SearchPlaceholder]", source: Translator.Instance));
            SearchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("SearchCommand"));
            SearchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", stringFormat: "{0}*", source: SearchBar));
            SearchBar.TextChanged += SearchBar_TextChanged;
            header.Children.Add(SearchBar);

            var featuredLabel = new Label();
            featuredLabel.SetBinding(Label.TextProperty, new Binding("[FeaturedConcerts]", converter: caseConverter, converterParameter: "Uppercase", source: Translator.Instance));
            featuredLabel.Style = (Style)LookupResource("HeaderLabelStyle");
            header.Children.Add(featuredLabel);
            content.Children.Add(header);

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(busyIndicator, 1);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            content.Children.Add(busyIndicator);

            listView = new ListView();
            Grid.SetRow(listView, 1);
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Events", BindingMode.OneWay));
            listView.ItemSelected += ListView_OnItemSelected;
            listView.ItemAppearing += ListView_OnItemAppearing;
            listView.IsPullToRefreshEnabled = true;
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            listView.Style = (Style)LookupResource("BaseListStyle");

            var footer = new StackLayout();
            var footerIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center };
            footerIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            footer.Children.Add(footerIndicator);
            listView.Footer = footer;

            var itemTemplate = new DataTemplate();
            var templateLoader = new DiscoverEventTemplate
            {
                parentValues = new object[] { itemTemplate, listView, content, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            listView.ItemTemplate = itemTemplate;
            content.Children.Add(listView);

            var streamButton = new ImageButton();
            Grid.SetRow(streamButton, 1);
            streamButton.Style = (Style)LookupResource("StreamButton");
            streamButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("LiveStreamEnabled"));
            streamButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowStreamCommand"));
            content.Children.Add(streamButton);

            Content = content;
            ApplyBindings(busyIndicator, streamButton);
        }

        private object LookupResource(string key)
        {
            // Page resources are checked first, then application resources. A key found in neither
            // makes the application indexer throw.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }
    }
}
