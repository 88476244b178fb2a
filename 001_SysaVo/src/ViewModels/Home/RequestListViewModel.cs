/*
 * Lists the session's logged requests while the page is shown. Only when AppShell.RequestsItem is
 * visible does appearing load the list and start a one-second timer, which reloads it on the main
 * thread. Disappearing stops that timer. Selecting a log pushes its details page, and Clean clears
 * the log and reloads.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Home;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Home
{
    public partial class RequestListViewModel : BaseViewModel
    {
        [ObservableProperty]
        private List<Log> logs;

        [ObservableProperty]
        private Log selectedLog;

        private Timer checkRequestsTimer;

        public RequestListViewModel()
        {
        }

        public override void Init()
        {
        }

        public override void ViewAppearing()
        {
            // When the requests tab is hidden, neither the list nor the timer is started.
            if (AppShell.RequestsItem.IsVisible)
            {
                GetList();
                StartTimer();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            StopTimer();
        }

        private async void GetList()
        {
            var logsTemp = await SessionService.GetLog();
            // List.Reverse works in place, so the bound list shows the logs in the opposite order
            // from the one GetLog returned. A null result is assigned to Logs as is.
            logsTemp?.Reverse();
            Logs = logsTemp;
        }

        partial void OnSelectedLogChanged(Log value)
        {
            if (value is null)
            {
                return;
            }

            NavigateDetails(value);
        }

        [RelayCommand]
        private async Task Clean()
        {
            await RunNavTaskAsync(async () =>
            {
                // ClearLog is not awaited here; the one-millisecond delay only yields before
                // GetList reads the log again.
                SessionService.ClearLog();

                await Task.Delay(1);
                GetList();
            });
        }

        private async void NavigateDetails(Log log)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new RequestDetailsPage(log));
                // Clearing the selection after the push lets the same log be opened again.
                // OnSelectedLogChanged ignores the resulting null.
                SelectedLog = null;
            });
        }

        #region Timer

        private void StartTimer()
        {
            // Each appearance creates a new timer, enabled at once, that fires every 1000 ms until
            // stopped.
            checkRequestsTimer = new Timer(1000)
            {
                AutoReset = true,
                Enabled = true
            };
            checkRequestsTimer.Elapsed += CheckRequestsTimer_Elapsed;
        }

        private void StopTimer()
        {
            // Only the most recent timer is stopped, and the call does nothing if no timer was
            // ever started.
            checkRequestsTimer?.Stop();
        }

        private void CheckRequestsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread; the list is bound to the page.
            Device.BeginInvokeOnMainThread(GetList);
        }

        #endregion
    }
}
