/*
 * Negates a boolean held in a Json.NET JToken for a binding. Null gives false rather than true,
 * and ConvertBack always returns true whatever it receives.
 */
using System;
using System.Globalization;

using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class InverterJConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null) return false;

            JToken b = value as JToken;

            return !(bool)b;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return true;
        }
    }
}
