using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Dialog
{
    /// <summary>
    /// Yearly income report: the user picks a base year and the report URL opens with it.
    /// </summary>
    public partial class CustomDialogReportYearViewModel : BaseViewModel
    {
        readonly string url;

        public List<int> Years { get; }

        [ObservableProperty]
        int year;

        public Command ShowReportCommand { get; }

        public CustomDialogReportYearViewModel(string url)
        {
            this.url = url ?? "";

            // The report covers a closed year, so the last five closed years are offered.
            Years = new List<int>();
            for (int i = 1; i <= 5; i++)
            {
                Years.Add(DateTime.Today.Year - i);
            }
            Year = Years[0];

            ShowReportCommand = new Command(ShowReport);
        }

        public string ReportUrl => $"{url}{(url.Contains("?") ? "&" : "?")}ano={Year}";

        async void ShowReport()
        {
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
            PopModalNoAnimCommand.Execute(null);
        }
    }
}
