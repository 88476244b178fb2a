using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Login;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class LoginViewModel : BaseViewModel
    {
        [ObservableProperty]
        string cpfCnpj;

        public Command LoginCommand { get; }
        public Command ForgotPasswordCommand { get; }

        public LoginViewModel(string cpfCnpj)
        {
            CpfCnpj = cpfCnpj;
            LoginCommand = new Command(Login);
            ForgotPasswordCommand = new Command(ForgotPassword);
        }

        /// <summary>
        /// An account with a password goes on to the password, any other CPF/CNPJ to the sign-up
        /// form.
        /// </summary>
        async void Login()
        {
            var digits = LoginFlow.Digits(CpfCnpj);
            if (!CpfCnpjUtils.IsValid(digits))
            {
                await Shell.Current.DisplayAlert("Atenção", "Digite um CPF ou CNPJ válido.", "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                var loginData = await ApiRequest.GetLoginData(digits);
                // Null means the server refused (its message is already shown) or no connection.
                if (loginData == null)
                    return;

                loginData["cpf_cnpj"] = digits;

                // "cadastrado": the account exists and has a password; a client registered by an
                // agent has none yet and completes the sign-up form.
                if (LoginFlow.IsTrue(loginData["cadastrado"]))
                {
                    await Shell.Current.Navigation.PushAsync(new PasswordPage(loginData));
                }
                else
                {
                    await Shell.Current.Navigation.PushAsync(new RegisterPage(loginData));
                }
            });
        }

        async void ForgotPassword()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ForgotPasswordPage(CpfCnpj ?? ""));
            });
        }
    }
}
