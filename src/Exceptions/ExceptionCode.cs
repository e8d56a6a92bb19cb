/*
 * Error categories numbered implicitly from 0 in declaration order, so inserting or reordering
 * members changes their numeric values.
 */
using System.Security.Permissions;
namespace AldaVan.Onstage.Core.Exceptions
{
    public enum ExceptionCode
    {
        UNABLE_TO_ACCESS_NETWORK,
        UNABLE_TO_EDIT_CALENDAR_EVENTS,
        EVENT_INVALID,
        CALENDAR_NOT_FOUND,
        VIEW_MODEL_INVALID,
        PDF_INVALID,
        UNABLE_TO_OBTAIN_LOCATION_DATA,
        URL_INVALID,
    }
}
