/*
 * Shows a PDF with its toolbar disabled: each time the page appears, the bound view model loads
 * its data and the stream goes to the viewer; disappearing unloads it.
 */
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.ViewModels.Details;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PdfViewerPage : ContentPage
  {
    public PdfViewerPage()
    {
      InitializeComponent();
      PdfViewerControl.Toolbar.Enabled = false;
    }

    protected override async void OnAppearing()
    {
      base.OnAppearing();

      if (!(BindingContext is PdfViewerViewModel vm))
      {
        throw new AppException(ExceptionCode.VIEW_MODEL_INVALID);
      }

      await vm.LoadData();
      // PdfStream is read only after LoadData completes.
      PdfViewerControl.LoadDocument(vm.PdfStream);
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();

      // The next appearance loads the document again.
      PdfViewerControl.Unload();
    }
  }
}
