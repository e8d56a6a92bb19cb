/*
 * Markdown view whose constructor gives each new instance the app's own markdown theme.
 */
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Controls.Markdown
{
    public class OnstageMarkdownView : MarkdownView.MarkdownView
    {
        public OnstageMarkdownView()
        {
            Theme = new OnstageMarkdownTheme();
        }
    }
}
