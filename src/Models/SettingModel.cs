using System;

namespace AldaVan.Onstage.Core.Models
{
    public class SettingModel
    {
        public string Title { get; set; }

        /// <summary>
        /// A BaseSettingViewModel type with a parameterless constructor.
        /// </summary>
        public Type ViewModel { get; set; }
    }
}
