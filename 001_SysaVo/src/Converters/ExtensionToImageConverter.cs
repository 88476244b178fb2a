/*
 * Chooses an icon file name for a document from its file extension. Null gives an empty string,
 * and ConvertBack always returns the default icon.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class ExtensionToImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null)
            {
                return "";
            }

            string strValue = value.ToString();

            // Matching is exact and case-sensitive on the bare extension, so "PDF" or ".pdf" get
            // doc_format_default.png. The png extension shares jpg.png with jpg and jpeg.
            string result = strValue switch
            {
                "pdf" => "pdf.png",
                "xls" => "excel.png",
                "xlsx" => "excel.png",
                "jpg" => "jpg.png",
                "jpeg" => "jpg.png",
                "png" => "jpg.png",
                "txt" => "txt.png",
                "doc" => "word.png",
                "docx" => "word.png",
                _ => "doc_format_default.png",//Default
            };

            return result;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return "doc_format_default.png";
        }
    }
}
