/*
 * Maps a boolean in a JToken to a status color: true gives RedAlert and false gives GreenAux. Null
 * gives Transparent, and so does every ConvertBack call.
 */
using System;
using System.Globalization;

using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class OpenClosedToColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null) return Color.Transparent;

            JToken b = value as JToken;

            return (bool)b ? Application.Current.Resources["RedAlert"] : Application.Current.Resources["GreenAux"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Color.Transparent;
        }
    }
}
