/*
 * Builds a compact markdown theme on the library's dark theme: zero margin, a transparent
 * background, the app's primary text color and OpenSans fonts for text elements, and a paragraph
 * size of 14. Unlike the other theme, it keeps its values in local variables rather than
 * properties and leaves heading font sizes at the dark theme's defaults.
 */
using Xamarin.Forms;
using AldaVan.Onstage.Core.Views.Styles;

namespace AldaVan.Onstage.Core.Controls.Markdown
{
    public class SettingsMarkdownTheme : MarkdownView.Theming.DarkTheme
    {
        public SettingsMarkdownTheme() : base()
        {
            Margin = 0f;

            // Read once when the theme is constructed, and this throws during construction if no
            // Color is stored under this key.
            var textColor = (Color) Application.Current.Resources["PrimaryTextColor"];
            var transparentColor = Color.Transparent;
            var defaultFontFamily = Fonts.OpenSans;
            var defaultFontFamilyBold = Fonts.OpenSansBold;
            var defaultFontFamilyItalic = Fonts.OpenSansItalic;

            BackgroundColor = transparentColor;

            // Headings get colors and fonts only; with no FontSize set here, they keep the sizes
            // the dark theme assigns.
            Heading1.BorderColor = transparentColor;
            Heading1.ForegroundColor = textColor;
            Heading1.FontFamily = defaultFontFamily;
            Heading1.FontFamilyBold = defaultFontFamilyBold;
            Heading1.FontFamilyItalic = defaultFontFamilyItalic;

            Heading2.BorderColor = transparentColor;
            Heading2.ForegroundColor = textColor;
            Heading2.FontFamily = defaultFontFamily;
            Heading2.FontFamilyBold = defaultFontFamilyBold;
            Heading2.FontFamilyItalic = defaultFontFamilyItalic;

            Heading3.BorderColor = transparentColor;
            Heading3.ForegroundColor = textColor;
            Heading3.FontFamily = defaultFontFamily;
            Heading3.FontFamilyBold = defaultFontFamilyBold;
            Heading3.FontFamilyItalic = defaultFontFamilyItalic;

            Heading4.BorderColor = transparentColor;
            Heading4.ForegroundColor = textColor;
            Heading4.FontFamily = defaultFontFamily;
            Heading4.FontFamilyBold = defaultFontFamilyBold;
            Heading4.FontFamilyItalic = defaultFontFamilyItalic;

            Heading5.BorderColor = transparentColor;
            Heading5.ForegroundColor = textColor;
            Heading5.FontFamily = defaultFontFamily;
            Heading5.FontFamilyBold = defaultFontFamilyBold;
            Heading5.FontFamilyItalic = defaultFontFamilyItalic;

            Heading6.BorderColor = transparentColor;
            Heading6.ForegroundColor = textColor;
            Heading6.FontFamily = defaultFontFamily;
            Heading6.FontFamilyBold = defaultFontFamilyBold;
            Heading6.FontFamilyItalic = defaultFontFamilyItalic;

            Paragraph.BorderColor = transparentColor;
            Paragraph.ForegroundColor = textColor;
            Paragraph.FontFamily = defaultFontFamily;
            Paragraph.FontFamilyBold = defaultFontFamilyBold;
            Paragraph.FontFamilyItalic = defaultFontFamilyItalic;
            Paragraph.FontSize = 14f;

            Quote.BorderColor = transparentColor;
            Quote.ForegroundColor = textColor;
            Quote.FontFamily = defaultFontFamily;
            Quote.FontFamilyBold = defaultFontFamilyBold;
            Quote.FontFamilyItalic = defaultFontFamilyItalic;

            // Code and links are only recolored, so they keep the dark theme's fonts and sizes.
            Code.BorderColor = transparentColor;
            Code.ForegroundColor = textColor;

            Link.BorderColor = transparentColor;
            Link.ForegroundColor = textColor;

            // All three separator colors are transparent, so the separator is not drawn in a
            // visible color, while its font and border sizes of 30 are still applied.
            Separator.BorderColor = transparentColor;
            Separator.ForegroundColor = transparentColor;
            Separator.BackgroundColor = transparentColor;
            Separator.FontSize = 30f;
            Separator.BorderSize = 30f;
        }
    }
}
