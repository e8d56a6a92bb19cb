/*
 * Declares one async initialize method whose object parameter defaults to null.
 */
using System.Threading.Tasks;

namespace AldaVan.Onstage.Core.Services.Navigation
{
    public interface IInitializableObject
    {
        public Task InitializeAsync(object parameter = null);
    }
}
