/*
 * Supplies the FontFamily strings for nine typefaces: Roboto in medium, bold and medium italic,
 * and Muli and Open Sans in regular, bold and italic. Each getter checks Device.RuntimePlatform on
 * every read and caches nothing. On Android it returns a path to a font file, then "#", then the
 * face name inside that file. On every other platform it returns the bare face name.
 */
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views.Styles
{
    public static class Fonts
    {
        /// <summary>
        /// Despite its plain name, this returns the Medium weight rather than Regular, and
        /// RobotoItalic returns MediumItalic.
        /// </summary>
        public static string Roboto
        {
            get
            {
                // On Android, Roboto yields "Fonts/Roboto/Roboto-Medium.ttf#Roboto-Medium". Any
                // other RuntimePlatform value falls through to "Roboto-Medium". Adding a platform
                // branch means adding it to all nine getters.
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Roboto/Roboto-Medium.ttf#Roboto-Medium";
                return "Roboto-Medium";
            }
        } 

        public static string RobotoBold
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Roboto/Roboto-Bold.ttf#Roboto-Bold";
                return "Roboto-Bold";
            }
        } 

        public static string RobotoItalic
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Roboto/Roboto-MediumItalic.ttf#Roboto-MediumItalic";
                return "Roboto-MediumItalic";
            }
        }

        public static string Muli
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Muli/Muli-Regular.ttf#Muli-Regular";
                return "Muli-Regular";
            }
        }

        public static string MuliBold
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Muli/Muli-Bold.ttf#Muli-Bold";
                return "Muli-Bold";
            }
        } 

        public static string MuliItalic
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Muli/Muli-Italic.ttf#Muli-Italic";
                return "Muli-Italic";
            }
        }

        public static string OpenSans
        {
            get
            {
                // The folder is spelled "Open_Sans" with an underscore while the face names have
                // none, so the path must match the bundled folder name exactly.
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Open_Sans/OpenSans-Regular.ttf#OpenSans-Regular";
                return "OpenSans-Regular";
            }
        }

        public static string OpenSansBold
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Open_Sans/OpenSans-Bold.ttf#OpenSans-Bold";
                return "OpenSans-Bold";
            }
        }

        public static string OpenSansItalic
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "Fonts/Open_Sans/OpenSans-Italic.ttf#OpenSans-Italic";
                return "OpenSans-Italic";
            }
        }
    }
}
