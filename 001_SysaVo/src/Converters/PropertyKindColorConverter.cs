using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// "L" (locação), "V" (venda) and "E" (empreendimento) get their colours from App.xaml; any
    /// other value gets TabColor.
    /// </summary>
    public class PropertyKindColorConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string strValue = value?.ToString().ToUpper();

            object result = strValue switch
            {
                "L" => Application.Current.Resources["locacao"],
                "V" => Application.Current.Resources["venda"],
                "E" => Application.Current.Resources["empreendimento"],
                _ => Application.Current.Resources["TabColor"]
            };

            return result;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "";
        }
    }
}
