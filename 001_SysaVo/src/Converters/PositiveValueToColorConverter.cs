using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// The mirror of NegativeValueToColorConverter: positive values are green and zero or negative
    /// values red.
    /// </summary>
    public class PositiveValueToColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return Color.Default;
            }

            return System.Convert.ToDecimal( value, culture) > 0 ? Application.Current.Resources["GreenAux"] : Application.Current.Resources["RedAlert"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return 0m;
        }
    }
}
