/*
 * Navigation keyed by view model type rather than by page. A routing table maps each view model
 * type to its page type, and a tab table maps root view model types to a tab title and icon.
 * InitializeAsync must run first, since both tables are null until it stores them. Navigating to a
 * tab view model rebuilds the whole tabbed main page. Any other type gets a new page pushed on the
 * current tab's stack, but only while MainPage is a TabbedPage; otherwise the call does nothing.
 * Failures are reported to AsyncErrorHandler and then rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Controls;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Views;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// View model type to page type, used by CreatePage to build every page.
        /// </summary>
        private IDictionary<Type, Type> _routingTable;
        /// <summary>
        /// Root view model types, each with a tab title and icon; a key here makes navigation
        /// rebuild the tabs.
        /// </summary>
        private IDictionary<Type, (string, FileImageSource)> _appTabs;

        public Task InitializeAsync<TViewModel>(
            IDictionary<Type, Type> routingTable,
            IDictionary<Type, (string, FileImageSource)> appTabs)
            where TViewModel : IInitializableObject, INavigableObject
        {
            _routingTable = routingTable;
            _appTabs = appTabs;
            // Callers pass a tab view model here, so this builds the first tabbed main page.
            return NavigateToAsync<TViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : IInitializableObject, INavigableObject
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : IInitializableObject, INavigableObject
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public async Task NavigateBackAsync()
        {
            try
            {
                // When MainPage is not tabbed, the call does nothing and raises no error.
                if (Xamarin.Forms.Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    await tabbedPage.CurrentPage.Navigation.PopAsync(true);
                }
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                // The exception is rethrown after reporting, so callers still see the failure.
                throw;
            }
        }

        public async Task NavigateToRootAsync()
        {
            try
            { 
                if (Xamarin.Forms.Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    await tabbedPage.CurrentPage.Navigation.PopToRootAsync(true);
                }
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        public Task NavigateToModalAsync<TViewModel>() where TViewModel : Core.ViewModels.Details.BaseDetailViewModel
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), null);
        }

        public Task NavigateToModalAsync<TViewModel>(object parameter) where TViewModel : IInitializableObject, INavigableObject
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), parameter);
        }

        public async Task NavigateFromModalAsync()
        {
            try
            {
                if (Xamarin.Forms.Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    await tabbedPage.CurrentPage.Navigation.PopModalAsync(true);
                }
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        private async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            try
            {
                // A tab view model replaces the main page with a fresh tabbed page, resetting
                // every tab's stack; the parameter is not used on this path.
                if (_appTabs.Any(t => t.Key == viewModelType))
                {
                    //viewmodel is root type so change mainpage
                    var mainTabbedPage = new MainPage();
                    InitializeTabNavigation(mainTabbedPage);
                    Xamarin.Forms.Application.Current.MainPage = mainTabbedPage;
                    return;
                }

                var page = CreatePage(viewModelType);

                // Initialization is awaited before the push, so the page appears with its view
                // model already initialized.
                if (page.BindingContext is IInitializableObject initializable)
                    await initializable.InitializeAsync(parameter);

                if (Xamarin.Forms.Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    // Goes onto the stack of the currently selected tab.
                    await tabbedPage.CurrentPage.Navigation.PushAsync(page);
                }
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        private void InitializeTabNavigation(TabbedPage tabbedPage)
        {
            foreach (var appTab in _appTabs)
            {
                var page = CreatePage(appTab.Key);
                // Each tab root is wrapped in a navigation page carrying the tab's title (Item1)
                // and icon (Item2), giving every tab its own push stack.
                var navigationPage = new OnstageNavigationPage(page, appTab.Value.Item1, appTab.Value.Item2);

                // Tabs are added in the dictionary's enumeration order.
                tabbedPage.Children.Add(navigationPage);
            }
        }

        /// <summary>
        /// The given object becomes the binding context as is, and InitializeAsync is not called on
        /// this path.
        /// </summary>
        private async Task InternalNavigateToModalAsync(Type viewModelType, object viewModel)
        {
            try
            {
                var page = CreatePage(viewModelType, viewModel);

                if (Xamarin.Forms.Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    await tabbedPage.CurrentPage.Navigation.PushModalAsync(page, true);
                }
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        private Page CreatePage(Type viewModelType, object viewModel = null)
        {
            // Any view model type missing from the routing table fails here.
            if (!_routingTable.ContainsKey(viewModelType))
            {
                throw new Exception($"Cannot locate page for view model {viewModelType}");
            }

            var type = _routingTable[viewModelType];
            var page = Activator.CreateInstance(type) as Page;
            // With no view model supplied, one is created through the view model type's
            // parameterless constructor.
            page.BindingContext = viewModel ?? Activator.CreateInstance(viewModelType);

            if (page == null)
            {
                throw new ArgumentNullException("Page for type: viewModelType is null or not defined in routing table.");
            }

            return page;
        }
    }
}
