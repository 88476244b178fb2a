/*
 * Maps a pre-service entry's pending flag to a colour from the App.xaml resources.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// flag_pendente "1" (shown as "Pendente") is yellow; every other value ("Finalizado") is green.
    /// </summary>
    public class PreServiceStatusColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                // Null draws no colour at all, rather than either status colour.
                return Color.Transparent;
            }

            // The comparison is on exact text, so the int 1 and the string "1" both give Yellow,
            // while " 1" or "01" fall through to GreenAux.
            return value.ToString() == "1" ? Application.Current.Resources["Yellow"] : Application.Current.Resources["GreenAux"];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The binding is one-way in practice; the input is ignored.
            return "0";
        }
    }
}
