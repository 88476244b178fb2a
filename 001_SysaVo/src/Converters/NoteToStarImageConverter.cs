using System;
using System.Globalization;

using Xamarin.Forms;

namespace SysaVo.Converters
{
    /// <summary>
    /// The parameter is the star's position (1 to 5). Stars up to the note are "star.png" and the
    /// rest "star_dark.png"; a missing or non-numeric note leaves every star unmarked.
    /// </summary>
    public class NoteToStarImageConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            int.TryParse( value?.ToString(), out int note);
            int.TryParse( parameter?.ToString(), out int position);

            return note >= position && note > 0 ? "star.png" : "star_dark.png";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return 0;
        }
    }
}
