/*
 * Serves as the base for the app's view models. It gives them Shell navigation commands, the
 * screen size, safe-area and wording values taken from AppShell, and the current user session.
 * IsBusy and IsNavigating act as separate guards, so RunTaskAsync and RunNavTaskAsync ignore new
 * work while earlier work of their kind is still running. The display-change handler is attached
 * in the constructor, re-attached in ViewAppearing and detached in ViewDisappearing. UpdateUser
 * and UpdateUserAsync read the session, set GuestMode when there is none, and copy the user into
 * AppShell.User.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using SysaVo.Models;
using SysaVo.Services;

namespace SysaVo.ViewModels
{
    public partial class BaseViewModel : ObservableObject, IBaseViewModel
    {
        [ObservableProperty]
        bool guestMode = false;
        public JObject User { get; set; }
        /// <summary>
        /// Set to the width divided by the density, so a display 1080 pixels wide at density 3
        /// gives 360.
        /// </summary>
        [ObservableProperty]
        double displayWidthDpi;
        public Command BackCommand { get; }
        public Command DismissCommand { get; }
        public Command DismissModalCommand { get; }
        public Command PopToRootCommand { get; }
        public Command PopModalCommand { get; }
        public Command PopModalNoAnimCommand { get; }
        public Command RefreshCommand { get; set; }
        public double DisplayHeight { get; private set; }
        public double DisplayWidth { get; private set; }
        public double BottomSafeArea => AppShell.BottomSafeArea;
        public double TopSafeArea => AppShell.TopSafeArea;
        public double StatusBarHeight => AppShell.StatusBarHeight;
        public double StatusSafeHeight => AppShell.TopSafeArea + AppShell.StatusBarHeight;
        public double TabBarHeight => AppShell.TabBarHeight;
        public double TabSafeHeight => AppShell.BottomSafeArea + AppShell.TabBarHeight;
        public string OccurrenceLowerText => AppShell.OccurrenceLowerText;
        public string OccurrenceText => AppShell.OccurrenceText;
        public string OccurrencesLowerText => AppShell.OccurrencesLowerText;
        public string OccurrencesText => AppShell.OccurrencesText;
        public bool IsNavigating { get; set; } = false;
        public Popup Popup { get; set; }
        [ObservableProperty] 
        bool isBusy = false;
        [ObservableProperty] 
        bool isRefreshing = false;
        [ObservableProperty] 
        bool loaded = false;

        public BaseViewModel()
        {
            BackCommand = new Command(async () => await Shell.Current.Navigation.PopAsync());
            DismissCommand = new Command<object>((result) =>
            {
                Popup?.Dismiss(result);
            });
            DismissModalCommand = new Command<DialogLists>(async (result) =>
            {
                // Goes back one level without animation and passes the chosen entry's Id, Text,
                // Sender and Color as query values. Each value is escaped, so a space or ampersand
                // in Text cannot split the query.
                await Shell.Current.GoToAsync($"..?PopupResultId={Uri.EscapeDataString($"{result.Id}")}&PopupResultText={Uri.EscapeDataString($"{result.Text}")}&PopupSender={Uri.EscapeDataString($"{result.Sender}")}&PopupResultColor={Uri.EscapeDataString($"{result.Color}")}", false);
            });
            PopToRootCommand = new Command(async () => await Shell.Current.Navigation.PopToRootAsync());
            PopModalCommand = new Command(async () => await Shell.Current.Navigation.PopModalAsync());
            // Goes back with only PopupResultId set to -1, marking a close with no entry picked.
            PopModalNoAnimCommand = new Command(async () => await Shell.Current.GoToAsync($"..?PopupResultId=-1", false));

            DisplayHeight = DeviceDisplay.MainDisplayInfo.Height;
            DisplayWidth = DeviceDisplay.MainDisplayInfo.Width;
            DisplayWidthDpi = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;

            UpdateUser();
        }

        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            DisplayHeight = DeviceDisplay.MainDisplayInfo.Height;
            DisplayWidth = DeviceDisplay.MainDisplayInfo.Width;
            DisplayWidthDpi = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        }

        protected async Task RunTaskAsync(Func<Task> awaitableTask)
        {
            // A call made while busy returns at once without running its task, so it is dropped
            // rather than queued.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await awaitableTask();
            }
            finally
            {
                // Runs even when the task throws, so the flag never stays set; the exception still
                // reaches the caller.
                IsBusy = false;
            }
        }

        protected async Task RunNavTaskAsync(Func<Task> awaitableTask)
        {
            // Uses its own flag, so a navigation is not blocked by busy work and busy work is not
            // blocked by a navigation.
            if (IsNavigating)
                return;
            IsNavigating = true;
            try
            {
                await awaitableTask();
            }
            finally
            {
                IsNavigating = false;
            }
        }

        public void UpdateUser()
        {
            User = SessionService.GetUserSession();
            // GuestMode is true exactly when the session service returns no user.
            GuestMode = User is null;
            AppShell.User = User;
            // User is a plain property, so its change notice has to be raised here by hand.
            OnPropertyChanged(nameof(User));
        }

        /// <summary>
        /// The method is async void, so callers cannot await it, and User changes some time after
        /// the call returns.
        /// </summary>
        public async void UpdateUserAsync()
        {
            User = await SessionService.GetUserSessionAsync();
            GuestMode = User is null;
            AppShell.User = User;
            OnPropertyChanged(nameof(User));
        }

        public virtual void ViewAppearing()
        {
            // Removing before adding keeps a single subscription, even though the constructor
            // already subscribed and ViewAppearing may run many times.
            DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            // Refreshes the sizes in case the display changed while the handler was detached; the
            // handler ignores both arguments.
            DeviceDisplay_MainDisplayInfoChanged(null, null);
            UpdateUserAsync();
        }
        public virtual void ViewAppeared()
        {

        }
        public virtual void ViewDisappearing()
        {
            DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;

        }
        public virtual void Init()
        {

        }
        public virtual void Reload()
        {
        }

        /// <summary>
        /// A dialog answers while Shell is still closing it; a modal pushed then would not close
        /// again, so the next page opens once the dialog is gone.
        /// </summary>
        protected static void AfterNavigation(Action action)
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                action();
                // Returning false stops the timer, so the action runs only once.
                return false;
            });
        }
    }
}
