using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// A selected tab (true) gets the theme's text colour as background; any other tab is
    /// transparent.
    /// </summary>
    public class TabItemBgColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is bool selected && selected)
            {
                return Application.Current.RequestedTheme == OSAppTheme.Dark ? Application.Current.Resources["DarkTextColor"] : Application.Current.Resources["LightTextColor"];
            }

            return Color.Transparent;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return false;
        }
    }
}
