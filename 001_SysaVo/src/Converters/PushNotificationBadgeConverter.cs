using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// Short badge text for a push notification type, e.g. "locat_bol_disp" gives "BOL" and
    /// "prop_ocor" gives "OC". Unknown or missing types give an empty badge.
    /// </summary>
    public class PushNotificationBadgeConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string type = value?.ToString() ?? "";

            if( type.Contains( "ocor")) return "OC";
            if( type.Contains( "_bol_")) return "BOL";
            if( type.Contains( "_ext_")) return "EXT";
            if( type.Contains( "_cred_")) return "CRÉD";
            if( type.Contains( "_visit_")) return "VIS";
            if( type.Contains( "imov_alug")) return "ALUG";
            if( type.StartsWith( "oa_leads")) return "AT";
            if( type.Contains( "pre_aten")) return "PRÉ";
            if( type == "captacao") return "CAP";

            return "";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "";
        }
    }
}
