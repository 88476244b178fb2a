// Stand-in for Syncfusion.SfCalendar.XForms (the real library can't be had here).
// Only what the realtor's service calendar uses: a month calendar that keeps the selected date
// and its event marks, and reports when the month it shows changes.

using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// Shows one month at a time, starting with the current one. MoveToDate moves to another
    /// month; each move to a different month runs MonthChangedCommand with that date.
    /// </summary>
    public class SfCalendar : View
    {
        public static readonly BindableProperty ViewModeProperty =
            BindableProperty.Create("ViewMode", typeof(ViewMode), typeof(SfCalendar), ViewMode.MonthView);

        public static readonly BindableProperty EnableSwipingProperty =
            BindableProperty.Create("EnableSwiping", typeof(bool), typeof(SfCalendar), true);

        public static readonly BindableProperty HeaderHeightProperty =
            BindableProperty.Create("HeaderHeight", typeof(double), typeof(SfCalendar), 40d);

        public static readonly BindableProperty MaximumEventIndicatorCountProperty =
            BindableProperty.Create("MaximumEventIndicatorCount", typeof(int), typeof(SfCalendar), 5);

        public static readonly BindableProperty ShowYearViewProperty =
            BindableProperty.Create("ShowYearView", typeof(bool), typeof(SfCalendar), true);

        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(SfCalendar), DateTime.Today, BindingMode.TwoWay);

        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar), null);

        public static readonly BindableProperty MonthChangedCommandProperty =
            BindableProperty.Create(nameof(MonthChangedCommand), typeof(ICommand), typeof(SfCalendar), null);

        public static readonly BindableProperty MonthViewSettingsProperty =
            BindableProperty.Create("MonthViewSettings", typeof(MonthViewSettings), typeof(SfCalendar), null);

        public static readonly BindableProperty YearViewSettingsProperty =
            BindableProperty.Create("YearViewSettings", typeof(YearViewSettings), typeof(SfCalendar), null);

        private DateTime shownMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        public DateTime SelectedDate
        {
            get => (DateTime)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public CalendarEventCollection DataSource
        {
            get => (CalendarEventCollection)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public ICommand MonthChangedCommand
        {
            get => (ICommand)GetValue(MonthChangedCommandProperty);
            set => SetValue(MonthChangedCommandProperty, value);
        }

        /// <summary>
        /// The first day of the month shown. Setting a date in another month shows that month
        /// and runs MonthChangedCommand; a date in the month already shown changes nothing.
        /// </summary>
        public DateTime MoveToDate
        {
            get => shownMonth;
            set
            {
                var month = new DateTime(value.Year, value.Month, 1);
                if (month == shownMonth)
                    return;
                shownMonth = month;
                OnPropertyChanged();

                var args = new MonthChangedEventArgs(value);
                var command = MonthChangedCommand;
                if (command != null && command.CanExecute(args))
                    command.Execute(args);
            }
        }
    }

    public class MonthChangedEventArgs : EventArgs
    {
        public MonthChangedEventArgs(DateTime currentValue)
        {
            CurrentValue = currentValue;
        }

        /// <summary>A date in the month now shown.</summary>
        public DateTime CurrentValue { get; }
    }

    public enum ViewMode
    {
        MonthView
    }
}
