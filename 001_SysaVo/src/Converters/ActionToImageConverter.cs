/*
 * Maps a numeric action code to the file name of an image for a binding, comparing the code as
 * text through ToString, so the int 3 and the string "3" behave the same. ConvertBack ignores its
 * input and always returns the internet image.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class ActionToImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            string strValue = value.ToString();

            // Codes 1 to 10 and 12 each have their own image. "11", or any other text, falls to
            // the default, which is the same file as code 3.
            string result = strValue switch
            {
                "1" => "action6.png",
                "2" => "action5.png",
                "3" => "action_internet.png",
                "4" => "action4.png",
                "5" => "action7.png",
                "6" => "action2.png",
                "7" => "action3.png",
                "8" => "action1.png",
                "9" => "action8.png",
                "10" => "action9.png",
                "12" => "action_mobile.png",
                _ => "action_internet.png",
            };

            return result;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "action_internet.png";
        }
    }
}
