// Stand-in for FFImageLoading.Forms: CachedImage is a plain Image that keeps its loading options.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
    }
}
