using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Adds the parameter to the value, e.g. index 0 with parameter 1 shows "1". A missing
    /// parameter adds nothing.
    /// </summary>
    public class SumValueConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            int.TryParse( parameter?.ToString(), out int addend);

            return ( System.Convert.ToInt32( value, culture) + addend).ToString();
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            int.TryParse( value?.ToString(), out int sum);
            int.TryParse( parameter?.ToString(), out int addend);

            return sum - addend;
        }
    }
}
