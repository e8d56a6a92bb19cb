using System;
using System.Globalization;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Converters
{
    /// <summary>
    /// Changes a string's case by the parameter: "Uppercase" or "Lowercase"; any other parameter
    /// leaves it as it is.
    /// </summary>
    public class StringCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (parameter as string) switch
            {
                "Uppercase" => (value as string)?.ToUpper(culture),
                "Lowercase" => (value as string)?.ToLower(culture),
                _ => value
            };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
