/*
 * Colors an occurrence by its status code, compared as text: "0" gives Yellow, any other non-null
 * value gives GreenAux, and null gives an empty string. ConvertBack always returns TabColor.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class OccurrenceStatusColorConverter : IValueConverter
    {
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( value == null)
			{
				return "";
			}

			string strValue = value.ToString();

			object result = strValue switch
			{
				"0" => Application.Current.Resources["Yellow"],
				_ => Application.Current.Resources["GreenAux"]
			};

			return result;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return Application.Current.Resources["TabColor"];
		}
	}
}
