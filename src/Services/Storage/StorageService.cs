/*
 * Keeps favorite events and arbitrary keyed values in Akavache's secure blob cache, which every
 * instance shares through one static field. Favorites are stored as EventStorageDto records under
 * the key built by GetKey, so adding, checking and removing a favorite all address the same entry.
 * GetAllAsync reads every saved record and asks NetworkManager for fresh event data. It maps that
 * data to view models and then replaces the stored set with records for the returned events. Most
 * methods report failures to AsyncErrorHandler and rethrow, while a missing key in a lookup or
 * removal becomes false, default or a no-op.
 */
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.Discover;
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Services.Storage
{
    public class StorageService : IStorageService
    {
        private static readonly IBlobCache Storage = BlobCache.Secure;

        public async Task<IEnumerable<FavoriteViewModel>> GetAllAsync()
        {
            try
            {
                var translationService = DependencyService.Resolve<ITranslationService>();
                var networkManager = NetworkManager.Instance;

                var savedEvents = await Storage.GetAllObjects<EventStorageDto>();

                // With nothing saved, this returns before any network call.
                if (!savedEvents.Any()) return Enumerable.Empty<FavoriteViewModel>();

                // A null reply is treated as empty, and returning here leaves the stored favorites
                // untouched.
                var updatedEvents = await networkManager.FetchUpdatedFavoriteEvents(savedEvents) ?? Enumerable.Empty<DiscoverEventDto>();
                if (!updatedEvents.Any()) return Enumerable.Empty<FavoriteViewModel>();

                // Select is lazy, so ToModel runs once when ToDictionary enumerates it and again
                // each time a caller enumerates the returned sequence.
                var result = updatedEvents.Select(e => DiscoverEventViewModel.ToModel(e, translationService.IsLocalLanguage(e.LocalLanguageCode)));

                // ToDictionary throws if two events share a ClientId and EventId; that exception
                // reaches the catch below and is rethrown.
                var d = result.ToDictionary(GetKey, e => new EventStorageDto(e.ClientId, e.EventId));
                // Clearing before inserting drops favorites the server no longer returned: three
                // saved events with two coming back leaves two stored.
                await Storage.InvalidateAllObjects<EventStorageDto>();
                await Storage.InsertAllObjects(d);
                return result;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> IsSavedAsync(FavoriteViewModel vm)
        {
            try
            {
                // A null view model gives false without touching the cache; a key that is absent
                // surfaces as KeyNotFoundException and also means not saved.
                return vm != null && await Storage.GetObject<EventStorageDto>(GetKey(vm)).Any();
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task AddAsync(FavoriteViewModel vm)
        {
            try
            {
                // A null view model is ignored; adding the same event again writes to the same
                // key.
                if (vm != null)
                    await Storage.InsertObject(GetKey(vm), new EventStorageDto(vm.ClientId, vm.EventId));
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task RemoveAsync(FavoriteViewModel vm)
        {
            try
            {
                if (vm != null)
                    await Storage.InvalidateObject<EventStorageDto>(GetKey(vm));
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task StoreValueAsync(string key, object value)
        {
            try
            {
                // Blank keys and null values are skipped without error.
                if (!string.IsNullOrWhiteSpace(key) && value != null)
                    await Storage.InsertObject(key, value);
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public T GetValue<T>(string key)
        {
            try
            {
                // Wait blocks the calling thread until the cache read completes, so this lookup is
                // synchronous; a missing key yields default(T).
                return Storage.GetObject<T>(key).Wait();
            }
            catch (KeyNotFoundException)
            {
                return default;
            }
        }

        public async Task RemoveValueAsync(string key)
        {
            try
            {
                // Removing a key that does not exist is treated as success.
                await Storage.Invalidate(key);
            }
            catch (KeyNotFoundException)
            {
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        /// <summary>
        /// ClientId 7 and EventId 42 give the key "7_42".
        /// </summary>
        private static string GetKey(FavoriteViewModel viewModel) => $"{viewModel.ClientId}_{viewModel.EventId}";
    }
}
