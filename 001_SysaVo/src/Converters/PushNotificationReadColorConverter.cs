using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Unread notifications get the theme's shape colour so they stand out; read ones stay
    /// transparent.
    /// </summary>
    public class PushNotificationReadColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is bool read && read)
            {
                return Color.Transparent;
            }

            return Application.Current.RequestedTheme == OSAppTheme.Dark ? Application.Current.Resources["DarkShape"] : Application.Current.Resources["LightShape"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return false;
        }
    }
}
