// Stand-in for Syncfusion.SfCalendar.XForms (the real library can't be had here).
// The look of the month and year views: values are kept as set.

using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class MonthViewSettings : BindableObject
    {
        public static readonly BindableProperty HeaderFontSizeProperty = Create("HeaderFontSize", typeof(double), 14d);
        public static readonly BindableProperty DayFontSizeProperty = Create("DayFontSize", typeof(double), 14d);
        public static readonly BindableProperty DayHeaderFontFamilyProperty = Create("DayHeaderFontFamily", typeof(string), null);
        public static readonly BindableProperty DayCellFontFamilyProperty = Create("DayCellFontFamily", typeof(string), null);
        public static readonly BindableProperty HeaderFontFamilyProperty = Create("HeaderFontFamily", typeof(string), null);
        public static readonly BindableProperty SelectedDayTextColorProperty = Create("SelectedDayTextColor", typeof(Color), Color.Default);
        public static readonly BindableProperty TodayTextColorProperty = Create("TodayTextColor", typeof(Color), Color.Default);
        public static readonly BindableProperty CurrentMonthBackgroundColorProperty = Create("CurrentMonthBackgroundColor", typeof(Color), Color.Default);
        public static readonly BindableProperty WeekEndBackgroundColorProperty = Create("WeekEndBackgroundColor", typeof(Color), Color.Default);
        public static readonly BindableProperty DayHeaderBackgroundColorProperty = Create("DayHeaderBackgroundColor", typeof(Color), Color.Default);
        public static readonly BindableProperty HeaderBackgroundColorProperty = Create("HeaderBackgroundColor", typeof(Color), Color.Default);
        public static readonly BindableProperty PreviousMonthBackgroundColorProperty = Create("PreviousMonthBackgroundColor", typeof(Color), Color.Default);
        public static readonly BindableProperty DayHeaderTextColorProperty = Create("DayHeaderTextColor", typeof(Color), Color.Default);
        public static readonly BindableProperty CurrentMonthTextColorProperty = Create("CurrentMonthTextColor", typeof(Color), Color.Default);
        public static readonly BindableProperty HeaderTextColorProperty = Create("HeaderTextColor", typeof(Color), Color.Default);
        public static readonly BindableProperty CellGridOptionsProperty = Create("CellGridOptions", typeof(CellGridOptions), CellGridOptions.None);

        /// <summary>
        /// This property and the three after it are plain properties in this stub, not bindable
        /// ones, so they can hold only fixed values and a XAML binding on them cannot be set.
        /// Syncfusion exposes them as bindable properties.
        /// </summary>
        public Color TodayBorderColor { get; set; }

        public Color TodaySelectionBackgroundColor { get; set; }

        public Color DateSelectionColor { get; set; }

        public Color PreviousMonthTextColor { get; set; }

        private static BindableProperty Create(string name, System.Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(MonthViewSettings), defaultValue);
        }
    }

    public class YearViewSettings : BindableObject
    {
        public static readonly BindableProperty HeaderBackgroundProperty = Create("HeaderBackground");
        public static readonly BindableProperty LayoutBackgroundProperty = Create("LayoutBackground");
        public static readonly BindableProperty MonthHeaderBackgroundProperty = Create("MonthHeaderBackground");
        public static readonly BindableProperty MonthLayoutBackgroundProperty = Create("MonthLayoutBackground");
        public static readonly BindableProperty MonthHeaderTextColorProperty = Create("MonthHeaderTextColor");
        public static readonly BindableProperty YearHeaderTextColorProperty = Create("YearHeaderTextColor");

        private static BindableProperty Create(string name)
        {
            return BindableProperty.Create(name, typeof(Color), typeof(YearViewSettings), Color.Default);
        }
    }

    public enum CellGridOptions
    {
        None
    }
}
