/*
 * Subclasses MarkdownView and sets its Theme to a new SettingsMarkdownTheme in the constructor.
 */
using MarkdownView;

namespace AldaVan.Onstage.Core.Controls.Markdown
{
    public class SettingsMarkdownView : MarkdownView.MarkdownView
    {
        public SettingsMarkdownView()
        {
            Theme = new SettingsMarkdownTheme();
        }
    }
}
