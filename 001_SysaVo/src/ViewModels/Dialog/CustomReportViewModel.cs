/*
 * Holds a start and end date for a period report, by default one month ago up to today. It builds
 * the report URL from them and opens it through the launcher after checking that the end date is
 * not before the start. The dialog then closes itself without animation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Dialog
{
    /// <summary>
    /// Period report (statement, accountability): the user picks the start and end dates and the
    /// report URL opens with them, in its __DT_INI__/__DT_FIM__ places or appended.
    /// </summary>
    public partial class CustomReportViewModel : BaseViewModel
    {
        readonly string url;

        [ObservableProperty]
        DateTime startDate = DateTime.Today.AddMonths(-1);

        [ObservableProperty]
        DateTime endDate = DateTime.Today;

        public Command ShowReportCommand { get; }

        public CustomReportViewModel(string url)
        {
            this.url = url ?? "";
            ShowReportCommand = new Command(ShowReport);
        }

        /// <summary>
        /// Both dates are written as dd/MM/yyyy. If the URL has either placeholder, both are
        /// replaced and nothing is appended. Otherwise data_ini and data_fim are added after &amp;
        /// when the URL already has a query and after ? when it does not.
        /// </summary>
        public string ReportUrl
        {
            get
            {
                var start = StartDate.ToString("dd/MM/yyyy");
                var end = EndDate.ToString("dd/MM/yyyy");
                if (url.Contains("__DT_INI__") || url.Contains("__DT_FIM__"))
                {
                    return url.Replace("__DT_INI__", start).Replace("__DT_FIM__", end);
                }
                return $"{url}{(url.Contains("?") ? "&" : "?")}data_ini={start}&data_fim={end}";
            }
        }

        async void ShowReport()
        {
            // An inverted range stops here with an alert and leaves the dialog open for
            // correction. Equal dates pass.
            if (EndDate < StartDate)
            {
                await Shell.Current.DisplayAlert("Atenção", "A data final deve ser igual ou posterior à data inicial.", "OK");
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                try
                {
                    await Launcher.OpenAsync(ReportUrl);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
            // Reached once RunNavTaskAsync returns. A launcher exception is only logged, so it
            // does not keep the dialog open.
            PopModalNoAnimCommand.Execute(null);
        }
    }
}
