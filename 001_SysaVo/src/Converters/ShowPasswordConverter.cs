using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// While the password is hidden the eye offers to show it; once shown, the padlock offers to
    /// hide it again.
    /// </summary>
    public class ShowPasswordConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is bool isPassword && !isPassword)
            {
                return "login_password.png";
            }

            return "showpassword.png";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return true;
        }
    }
}
