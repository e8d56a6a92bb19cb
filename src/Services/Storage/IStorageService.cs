/*
 * Declares storage for FavoriteViewModel items, with async add, remove, list and saved-check
 * calls. It also holds key-value pairs: storing and removing are async, while GetValue<T> returns
 * synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.ViewModels.Details;

namespace AldaVan.Onstage.Core.Services.Storage
{
    public interface IStorageService
    {
        Task<IEnumerable<FavoriteViewModel>> GetAllAsync();

        Task AddAsync(FavoriteViewModel vm);

        Task RemoveAsync(FavoriteViewModel vm);

        Task<bool> IsSavedAsync(FavoriteViewModel vm);

        Task StoreValueAsync(string key, object value);

        T GetValue<T>(string key);

        Task RemoveValueAsync(string key);
    }
}
