/*
 * Builds tappable detail-button templates for artist, composer and work items, each running the
 * item's details command, and awaits the page's async initialization.
 */
using System;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Extensions;
using AldaVan.Onstage.Core.ViewModels;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.Views.Templates;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventDetailsPage : ContentPage
    {
        /// <summary>
        /// Shared across page instances; the lambda builds a fresh button for each rendered item.
        /// </summary>
        static readonly DataTemplate ArtistItemTemplate = new DataTemplate(() =>
            CreateDetailSectionButton(nameof(ArtistDetailViewModel.ShowDetailsCommand)));

        static readonly DataTemplate ComposerItemTemplate = new DataTemplate(() =>
            CreateDetailSectionButton(nameof(ComposerDetailViewModel.ShowDetailsCommand)));

        static readonly DataTemplate WorkItemTemplate = new DataTemplate(() =>
            CreateDetailSectionButton(nameof(WorkDetailViewModel.ShowDetailsCommand)));

        static DetailSectionButtonTemplate CreateDetailSectionButton(string commandPath)
        {
            var button = new DetailSectionButtonTemplate();
            var tapGesture = new TapGestureRecognizer();
            // With no explicit source, the path resolves against the binding context the
            // recognizer inherits from the button, so each tap invokes that item's command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
            button.GestureRecognizers.Add(tapGesture);
            return button;
        }

        async Task InitializePageAsync()
        {
            // Nothing after this await touches the UI, so resuming off the UI thread is harmless.
            await vm.InitializeAsync(vm.EventModel)
            .ConfigureAwait(false);
        }
    }
}
