using System.ComponentModel;
using System.Globalization;
using AldaVan.Onstage.Resources;

namespace AldaVan.Onstage.Core.Extensions
{
    /// <summary>
    /// Bindable access to the translated strings: bind to "[Key]" with Instance as the source.
    /// </summary>
    public class Translator : INotifyPropertyChanged
    {
        public static Translator Instance { get; } = new Translator();

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key] => Translations.ResourceManager.GetString(key, Translations.Culture);

        /// <summary>
        /// Changing the culture refreshes every bound string.
        /// </summary>
        public CultureInfo Culture
        {
            get => Translations.Culture;
            set
            {
                Translations.Culture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
        }
    }
}
