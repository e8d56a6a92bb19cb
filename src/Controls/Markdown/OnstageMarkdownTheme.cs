/*
 * Builds a markdown theme on top of the library's dark theme that renders on a transparent
 * background in the app's primary text color with OpenSans fonts. The constructor first fills in
 * the default size, color and font values, then copies them into each element style, so those
 * defaults must be set before the element blocks read them. Heading sizes count down from the base
 * size by one per level.
 */
using Xamarin.Forms;
using AldaVan.Onstage.Core.Views.Styles;

namespace AldaVan.Onstage.Core.Controls.Markdown
{
    public partial class OnstageMarkdownTheme : MarkdownView.Theming.DarkTheme
    {
        public int DefaultFontSize { get; }
        public string DefaultFontFamily { get; }
        public string DefaultFontFamilyBold { get; }
        public string DefaultFontFamilyItalic { get; }
        /// <summary>
        /// This plain field has no initializer, and the constructor reads it before anything shown
        /// assigns it, so the Margin set in the constructor is 0f.
        /// </summary>
        public float DefaultMargin;

        public OnstageMarkdownTheme() : base()
        {
            DefaultFontSize = 16;
            // Requires Application.Current to exist and its resources to hold a Color under this
            // key, or the lookup or the cast throws while the theme is being built.
            TextColor = (Color) Application.Current.Resources["PrimaryTextColor"];
            TransparentColor = Color.Transparent;
            DefaultFontFamily = Fonts.OpenSans;
            DefaultFontFamilyBold = Fonts.OpenSansBold;
            DefaultFontFamilyItalic = Fonts.OpenSansItalic;

            Margin = DefaultMargin;
            BackgroundColor = TransparentColor;

            // Only the first two headings get an explicit border size, and the other elements keep
            // whatever border size the dark theme gives them.
            this.Heading1.BorderSize = 18f;
            this.Heading1.BorderColor = TransparentColor;
            this.Heading1.ForegroundColor = TextColor;
            this.Heading1.FontFamily = DefaultFontFamily;
            this.Heading1.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading1.FontFamilyItalic = DefaultFontFamilyItalic;
            // With the base size of 16 this gives 22, and headings two through six then get 21,
            // 20, 19, 18 and 17.
            this.Heading1.FontSize = DefaultFontSize + 6;

            this.Heading2.BorderSize = 15f;
            this.Heading2.BorderColor = TransparentColor;
            this.Heading2.ForegroundColor = TextColor;
            this.Heading2.FontFamily = DefaultFontFamily;
            this.Heading2.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading2.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Heading2.FontSize = DefaultFontSize + 5;

            this.Heading3.BorderColor = TransparentColor;
            this.Heading3.ForegroundColor = TextColor;
            this.Heading3.FontFamily = DefaultFontFamily;
            this.Heading3.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading3.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Heading3.FontSize = DefaultFontSize + 4;

            this.Heading4.BorderColor = TransparentColor;
            this.Heading4.ForegroundColor = TextColor;
            this.Heading4.FontFamily = DefaultFontFamily;
            this.Heading4.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading4.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Heading4.FontSize = DefaultFontSize + 3;

            this.Heading5.BorderColor = TransparentColor;
            this.Heading5.ForegroundColor = TextColor;
            this.Heading5.FontFamily = DefaultFontFamily;
            this.Heading5.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading5.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Heading5.FontSize = DefaultFontSize + 2;

            this.Heading6.BorderColor = TransparentColor;
            this.Heading6.ForegroundColor = TextColor;
            this.Heading6.FontFamily = DefaultFontFamily;
            this.Heading6.FontFamilyBold = DefaultFontFamilyBold;
            this.Heading6.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Heading6.FontSize = DefaultFontSize + 1;

            this.Paragraph.BorderColor = TransparentColor;
            this.Paragraph.ForegroundColor = TextColor;
            this.Paragraph.FontFamily = DefaultFontFamily;
            this.Paragraph.FontFamilyBold = DefaultFontFamilyBold;
            this.Paragraph.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Paragraph.FontSize = DefaultFontSize;

            this.Quote.BorderColor = TransparentColor;
            this.Quote.ForegroundColor = TextColor;
            this.Quote.FontFamily = DefaultFontFamily;
            this.Quote.FontFamilyBold = DefaultFontFamilyBold;
            this.Quote.FontFamilyItalic = DefaultFontFamilyItalic;
            this.Quote.FontSize = DefaultFontSize;

            // Code blocks get no font families here, so they keep the dark theme's fonts, and
            // links and separators are not changed at all.
            this.Code.BorderColor = TransparentColor;
            this.Code.ForegroundColor = TextColor;
            this.Code.FontSize = DefaultFontSize;
        }
    }
}
