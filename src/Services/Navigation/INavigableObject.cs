namespace AldaVan.Onstage.Core.Services.Navigation
{
    /// <summary>
    /// Marks a view model that the navigation service may show.
    /// </summary>
    public interface INavigableObject
    {
    }
}
