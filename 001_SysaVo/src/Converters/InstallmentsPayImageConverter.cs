using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// A paid bank slip ("1", "S" or true) shows the check icon; an unpaid one shows the clock of
    /// the current theme. Null gives no image.
    /// </summary>
    public class InstallmentsPayImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            string strValue = value.ToString();

            if( strValue == "1" || strValue.Equals( "S", StringComparison.OrdinalIgnoreCase) || strValue.Equals( "true", StringComparison.OrdinalIgnoreCase))
            {
                return "dialog_select.png";
            }

            return Application.Current.RequestedTheme == OSAppTheme.Dark ? "clock.png" : "clock_light.png";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return false;
        }
    }
}
