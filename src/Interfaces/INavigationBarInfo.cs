/*
 * Declares one method that returns the navigation bar height as an int.
 */
namespace AldaVan.Onstage.Core.Interfaces
{
    public interface INavigationBarInfo
    {
        int GetNavigationBarHeight();
    }
}
