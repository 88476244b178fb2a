/*
 * Keeps an optional start and end date on this page, each held in a nullable field behind a
 * property that callers read and write.
 */
using Syncfusion.SfCalendar.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SysaVo.Controls.DeviceHelper;

namespace SysaVo.Views.Realtor
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ServiceFilterCalendarPage : BasePage
	{
		private DateTime? _startDate;
		private DateTime? _endDate;

		public DateTime? StartDate
		{
			get { return (_startDate); }
			set
			{
				// Nullable equality treats two nulls as equal, so assigning the current value,
				// including null again, skips the write.
				if (_startDate != value)
				{
					_startDate = value;
				}
			}
		}

		public DateTime? EndDate
		{
			get { return (_endDate); }
			set
			{
				if (_endDate != value)
				{
					_endDate = value;
				}
			}
		}
	}
}
