/*
 * Code-behind for a Xamarin.Forms content page that loads its XAML layout and logs scroll
 * positions to the console.
 */
using System;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views
{
    public partial class GenericDetailPage : ContentPage
    {
        public GenericDetailPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Only the vertical offset is written; scrolling changes nothing else.
            Console.WriteLine($"ScrollView - Scrolled Event - Y: {e.ScrollY}");
        }
    }
}
