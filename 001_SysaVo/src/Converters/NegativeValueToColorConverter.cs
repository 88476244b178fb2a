/*
 * Picks a color from the sign of a number: negative values get GreenAux, zero and positive values
 * get RedAlert, and null gives an empty string.
 */
using System;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class NegativeValueToColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            // Convert.ToDecimal accepts numeric types and numeric strings, so -0.5 or "-3" give
            // GreenAux, while 0 gives RedAlert.
            return System.Convert.ToDecimal(value) < 0 ? Application.Current.Resources["GreenAux"] : (object)Application.Current.Resources["RedAlert"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            return Application.Current.RequestedTheme == OSAppTheme.Dark ? Application.Current.Resources["DarkTextColor"] : Application.Current.Resources["LightTextColor"];
        }
    }
}
