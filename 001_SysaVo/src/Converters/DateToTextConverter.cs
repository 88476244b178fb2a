/*
 * Renders a day/month/year string as "Hoje" when it falls on today, "Amanhã" when it falls on
 * tomorrow, and otherwise as a zero-padded dd/MM/yyyy string; null gives an empty string.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    public class DateToTextConverter : IValueConverter
    {
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( value == null)
			{
				return "";
			}

			string strValue = value.ToString();
			var strValueSplit = strValue.Split( '/');
			// Anything after a space in the third slash part, such as a time, is dropped, leaving
			// only the year. Input with fewer than two slashes makes this indexing throw.
			var strValueHourSplit = strValueSplit[2].Split(' ');

			// The parts are read as day, month and year in that order, so a first part of 5 is
			// written back as 05 in the fallback format.
			var date = new DateTime( System.Convert.ToInt32( strValueHourSplit[0]), System.Convert.ToInt32( strValueSplit[1]), System.Convert.ToInt32( strValueSplit[0]));
			if( date.Date == DateTime.Now.Date)
			{
				return "Hoje";
			}
			else if( date.Date == DateTime.Now.Date.AddDays(1))
			{
				return "Amanhã";
			}
			else
			{
				return date.ToString("dd/MM/yyyy");
			}
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return string.Empty;
		}
	}
}
