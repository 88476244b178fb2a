/*
 * Backs the guest intro screen by exposing the app version and four navigation commands, each
 * wrapped in RunNavTaskAsync. Rent and Buy open the same GuestHomePage route and differ only in
 * the RentParam query value, while Login pushes a LoginPage onto the navigation stack instead of
 * using a route.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Views.Login;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Guest
{
    public partial class IntroViewModel:BaseViewModel
    {
        /// <summary>
        /// The toolkit generates a public AppVersion property from this field, which is why the
        /// class is partial.
        /// </summary>
        [ObservableProperty]
        string appVersion;
        public Command RentCommand { get; }
        public Command BuyCommand { get; }
        public Command NewsCommand { get; }
        public Command LoginCommand { get; }


        /// <summary>
        /// Starts true; the generated ShowProperties property raises change notification when set.
        /// </summary>
        [ObservableProperty]
        bool showProperties=true;


        public IntroViewModel()
        {
            RentCommand = new Command(Rent);
            BuyCommand = new Command(Buy);
            NewsCommand = new Command(News);
            LoginCommand = new Command(Login);

            AppVersion = AppInfo.VersionString;
        }

        async void Rent()
        {

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.GoToAsync($"GuestHomePage?RentParam=true");
            });

        }
        async void Buy()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.GoToAsync($"GuestHomePage?RentParam=false");
            });

        }

        async void News()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.GoToAsync($"GuestNewBuildingPage");
            });

        }
        async void Login()
        {

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new LoginPage(""));

            });

        }
    }
}
