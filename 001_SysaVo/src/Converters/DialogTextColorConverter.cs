/*
 * Converts a hex color string into a Color for dialog text. When the value is null it falls back
 * to the DarkTextColor or LightTextColor resource, chosen by the current theme.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class DialogTextColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The theme is read on every call, so the fallback follows whatever theme is active
            // when the binding is evaluated.
            var defaultColor = Application.Current.RequestedTheme == OSAppTheme.Dark ? Application.Current.Resources["DarkTextColor"] : Application.Current.Resources["LightTextColor"];

            if( value == null)
            {
                return defaultColor;
            }

            return Color.FromHex( value.ToString());
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Color.Transparent;
        }
    }
}
