/*
 * Turns a user's status text into a resource colour, so a binding receives a colour object rather
 * than text.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// A status of "Online" (any case) is green; any other status is TabColor.
    /// </summary>
    public class UserStatusColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                // Null gets the same TabColor as an unknown status, not transparent.
                return Application.Current.Resources["TabColor"];
            }

            // Trimming comes before the case-insensitive compare, so " ONLINE " is green, but text
            // that only contains the word, such as "Online now", is not.
            return value.ToString().Trim().Equals( "online", StringComparison.OrdinalIgnoreCase) ? Application.Current.Resources["GreenAux"] : Application.Current.Resources["TabColor"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "";
        }
    }
}
