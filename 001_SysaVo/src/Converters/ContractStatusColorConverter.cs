/*
 * Turns a status code, compared as text, into a color resource from the application dictionary.
 * Null gives an empty string, and ConvertBack always returns TabColor.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class ContractStatusColorConverter : IValueConverter
    {
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( value == null)
			{
				return "";
			}

			string strValue = value.ToString();

			// Code "1" gives GreenAux and "2" gives Yellow; "0" and any unknown code share
			// TabColor.
			object result = strValue switch
			{
				"0" => Application.Current.Resources["TabColor"],
				"1" => Application.Current.Resources["GreenAux"],
				"2" => Application.Current.Resources["Yellow"],
				_ => Application.Current.Resources["TabColor"]
			};

			return result;

		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return Application.Current.Resources["TabColor"];
		}
	}
}
