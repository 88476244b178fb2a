/*
 * Starts the forgotten-password flow. SendCode strips the typed CPF/CNPJ down to digits and shows
 * an alert when they are invalid. Otherwise it looks the account up and opens the page that offers
 * SMS or e-mail.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Login;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class ForgotPasswordViewModel : BaseViewModel
    {
        [ObservableProperty]
        string cpfCnpj;

        public Command SendCodeCommand { get; }

        public ForgotPasswordViewModel(string cpfCnpj)
        {
            // Prefilled with whatever the previous page had typed.
            CpfCnpj = cpfCnpj;
            SendCodeCommand = new Command(SendCode);
        }

        /// <summary>
        /// Looks the account up; the next page offers SMS or e-mail for the temporary password.
        /// </summary>
        async void SendCode()
        {
            // Only digits are kept, so "12.345-6" becomes "123456" before validation and the
            // request.
            var digits = LoginFlow.Digits(CpfCnpj);
            if (!CpfCnpjUtils.IsValid(digits))
            {
                await Shell.Current.DisplayAlert("Atenção", "Digite um CPF ou CNPJ válido.", "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                var account = await ApiRequest.ForgotPassword(digits);
                // Null leaves the user on this page.
                if (account == null)
                    return;

                await Shell.Current.Navigation.PushAsync(new ForgotPasswordSendCodePage(account));
            });
        }
    }
}
