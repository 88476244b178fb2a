using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class TermsViewModel : BaseViewModel
    {
        readonly bool isLoggedIn;

        /// <summary>
        /// The user who has just logged in (null on the sign-up form). Kept apart from User,
        /// which the base class reloads from the session on every appearance.
        /// </summary>
        public JObject Account { get; }

        JObject lgpd;

        [ObservableProperty]
        HtmlWebViewSource terms;

        /// <summary>
        /// Covers the page while the next page opens after the consent is saved.
        /// </summary>
        [ObservableProperty]
        bool isBusyLogout = false;

        public Command AgreedCommand { get; }

        public TermsViewModel(bool isLoggedIn, JObject user)
        {
            this.isLoggedIn = isLoggedIn;
            Account = user;
            AgreedCommand = new Command(Agreed);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                lgpd = await ApiRequest.GetUserLGPD(Account);
                if (lgpd != null)
                {
                    Terms = new HtmlWebViewSource { Html = $"{lgpd["termo"]}" };
                }
            });
        }

        async void Agreed()
        {
            // On the sign-up form the consent is only ticked there; the account sends it.
            if (!isLoggedIn || Account == null)
            {
                MessagingCenter.Send(this, RegisterViewModel.TermsAgreedMessage);
                await Shell.Current.Navigation.PopAsync();
                return;
            }

            if (lgpd == null)
                return;

            await RunTaskAsync(async () =>
            {
                Account["concordo"] = 1;
                if (!JObjectHelper.GetVisibility(Account["device_info"]))
                {
                    Account["device_info"] = $"{DeviceInfo.Platform} - {DeviceInfo.VersionString} - {DeviceInfo.Manufacturer} - {DeviceInfo.Model}";
                }

                // Null: refused (the server's message is shown) or no connection.
                if (await ApiRequest.UpdateUserLGPD(Account, lgpd) == null)
                    return;

                IsBusyLogout = true;
                try
                {
                    await LoginFlow.ContinueAsync(Account, false);
                }
                finally
                {
                    IsBusyLogout = false;
                }
            });
        }
    }
}
