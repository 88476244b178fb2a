using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Shows a date as "Atualizado em dd/MM/yyyy HH:mm". Text that is not a date in pt-BR is shown
    /// unchanged; null is empty.
    /// </summary>
    public class UpdatedDateConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            if( value is DateTime date || DateTime.TryParse( value.ToString(), new CultureInfo( "pt-BR"), DateTimeStyles.None, out date))
            {
                return "Atualizado em " + date.ToString( "dd/MM/yyyy HH:mm");
            }

            return value.ToString();
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return DateTime.MinValue;
        }
    }
}
