/*
 * Navigation page with a translucent bar on iOS and a transparent bar color, a title bound to a
 * translated string, and a flag that makes it skip size allocation.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AldaVan.Onstage.Core.Controls
{
    public class OnstageNavigationPage : Xamarin.Forms.NavigationPage
    {
        public bool IgnoreLayoutChange { get; set; }

        public OnstageNavigationPage(Xamarin.Forms.Page page, string title, FileImageSource icon) : base(page)
        {
            // iOS Translucent Navigation Bar
            On<iOS>().SetIsNavigationBarTranslucent(true);

            // Binds through the translator's indexer, so a title of "Home" gives the path
            // "[Home]", which is looked up on Translator.Instance.
            SetBinding(TitleProperty, new Binding("[" + title + "]", source: Extensions.Translator.Instance));
            IconImageSource = icon;

            // Set transparent navigation bar
            BarBackgroundColor = Color.Transparent;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // While the flag is true, new sizes are not passed to the base page, so its content is
            // not laid out again for them.
            if (IgnoreLayoutChange == false)
                base.OnSizeAllocated(width, height);
        }
    }
}
