/*
 * Picks a color resource from a contract status string: GreenAux when it reads "ATIVO", Yellow for
 * anything else, and an empty string for null.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class ContractActiveColorConverter : IValueConverter
    {
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( value == null)
			{
				return "";
			}

			// Uppercasing first makes the match case-insensitive, so "ativo" and "Ativo" also give
			// GreenAux.
			string strValue = value.ToString().ToUpper();

			object result = strValue switch
			{
				"ATIVO" => Application.Current.Resources["GreenAux"],
				_ => Application.Current.Resources["Yellow"]
			};

			return result;

		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return Application.Current.Resources["Yellow"];
		}
	}
}
