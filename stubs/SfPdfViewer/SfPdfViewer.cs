// Stand-in for Syncfusion.SfPdfViewer.XForms: a plain viewer view with no renderer; it keeps the document
// it is given (LoadDocument) until Unload.
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class Toolbar
    {
        public bool Enabled { get; set; } = true;
    }

    public class SfPdfViewer : View
    {
        public static readonly BindableProperty InputFileStreamProperty =
            BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer));

        public Stream InputFileStream
        {
            get => (Stream)GetValue(InputFileStreamProperty);
            set => SetValue(InputFileStreamProperty, value);
        }

        public Toolbar Toolbar { get; } = new Toolbar();

        /// <summary>The document shown, or null when none is loaded.</summary>
        public Stream LoadedDocument { get; private set; }

        public void LoadDocument(Stream stream) => LoadedDocument = stream;

        public void Unload() => LoadedDocument = null;
    }
}
