using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Reads a hex colour with or without '#', e.g. "FF0000" or "#FFFF0000"; null or empty is
    /// transparent.
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string strValue = value?.ToString().Trim();

            if( string.IsNullOrEmpty( strValue))
            {
                return Color.Transparent;
            }

            return Color.FromHex( strValue.StartsWith( "#") ? strValue : "#" + strValue);
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return value is Color color ? color.ToHex().TrimStart( '#') : "";
        }
    }
}
