/*
 * Flips a bound boolean for XAML bindings, applying the same negation in both directions.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Negates a boolean both ways; null gives false, like InverterJConverter.
    /// </summary>
    public class InverterConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null) return false;

            // Convert.ToBoolean accepts a bool, a number (any nonzero value is true) or the text
            // "True"/"False" in any case, so 0 gives true. Other text throws a FormatException.
            return !System.Convert.ToBoolean( value, culture);
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null) return false;

            return !System.Convert.ToBoolean( value, culture);
        }
    }
}
