using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Converters
{
    /// <summary>
    /// Turns a selection change into the selected item, so a command gets the item itself.
    /// </summary>
    public class SelectionChangedEventArgsToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is SelectionChangedEventArgs args ? args.CurrentSelection?.FirstOrDefault() : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Turns a value change into its new value.
    /// </summary>
    public class ValueChangedEventArgsToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ValueChangedEventArgs args ? args.NewValue : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
