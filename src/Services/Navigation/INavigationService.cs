/*
 * Declares async navigation: setup from a routing table that maps Type to Type and a tab map from
 * Type to a (string, FileImageSource) pair, then push, back, root and modal moves. Most generic
 * members require TViewModel to implement both IInitializableObject and INavigableObject.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.ViewModels.Details;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync<TViewModel>(
            IDictionary<Type, Type> routingTable,
            IDictionary<Type, (string, FileImageSource)> appTabs)
            where TViewModel : IInitializableObject, INavigableObject;

        Task NavigateToAsync<TViewModel>()
            where TViewModel : IInitializableObject, INavigableObject;

        Task NavigateToAsync<TViewModel>(object parameter)
            where TViewModel : IInitializableObject, INavigableObject;

        Task NavigateBackAsync();

        Task NavigateToRootAsync();

        /// <summary>
        /// Unlike every other generic member here, this overload constrains TViewModel to
        /// BaseDetailViewModel. The modal overload that takes a parameter uses the interface pair
        /// instead.
        /// </summary>
        Task NavigateToModalAsync<TViewModel>()
            where TViewModel : BaseDetailViewModel;

        Task NavigateToModalAsync<TViewModel>(object parameter)
            where TViewModel : IInitializableObject, INavigableObject;

        Task NavigateFromModalAsync();
    }
}
