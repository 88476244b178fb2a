using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// The value is a JSON bool or, after a toggle, the text "True"/"False". A favourite shows the
    /// filled star and anything else the outlined one.
    /// </summary>
    public class FavoriteImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "average_stroke.png";
            }

            return value.ToString().Equals( "true", StringComparison.OrdinalIgnoreCase) ? "average.png" : "average_stroke.png";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return false;
        }
    }
}
