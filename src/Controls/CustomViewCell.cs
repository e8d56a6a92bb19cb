using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Controls
{
    /// <summary>
    /// A view cell whose platform renderer paints a selected row in SelectedItemBackgroundColor.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default);

        public Color SelectedItemBackgroundColor
        {
            get => (Color)GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }
    }

    /// <summary>
    /// The app's main tabbed page; its platform renderer styles the tab bar.
    /// </summary>
    public class ExtendedTabbedPage : TabbedPage
    {
    }

    /// <summary>
    /// A web view for the app's HTML content; its platform renderer sizes it to the content.
    /// </summary>
    public class ContentWebView : WebView
    {
    }
}
