using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// A payment method mentioning "pix" (any case) shows the Pix icon; any other non-empty value
    /// shows the bank slip icon. Null or empty gives no image.
    /// </summary>
    public class PaymentToImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string strValue = value?.ToString();

            if( string.IsNullOrEmpty( strValue))
            {
                return "";
            }

            return strValue.IndexOf( "pix", StringComparison.OrdinalIgnoreCase) >= 0 ? "dialog_pix.png" : "dialog_boleto.png";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "";
        }
    }
}
