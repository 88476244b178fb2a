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
        /// A known CPF/CNPJ goes on to the password, an unknown one to the sign-up form.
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

                if (JObjectHelper.GetVisibility(loginData["id"]))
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
