using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Login;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class PasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// The account found by the CPF/CNPJ. Kept apart from User, which the base class reloads
        /// from the (still empty) session on every appearance.
        /// </summary>
        public JObject Account { get; }

        [ObservableProperty]
        string firstName;

        [ObservableProperty]
        string password;

        [ObservableProperty]
        bool isPassword = true;

        /// <summary>
        /// Covers the page while the session is started and the next page opens.
        /// </summary>
        [ObservableProperty]
        bool isBusyLogout = false;

        public Command LoginCommand { get; }
        public Command ForgotPasswordCommand { get; }
        public Command ShowPasswordCommand { get; }

        public PasswordViewModel(JObject account)
        {
            Account = account ?? new JObject();
            FirstName = $"{Account["nome"]}".Trim().Split(' ')[0];

            LoginCommand = new Command(Login);
            ForgotPasswordCommand = new Command(ForgotPassword);
            ShowPasswordCommand = new Command(() => IsPassword = !IsPassword);
        }

        async void Login()
        {
            if (string.IsNullOrWhiteSpace(Password))
            {
                await Shell.Current.DisplayAlert("Atenção", "Digite sua senha.", "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                var credentials = new JObject
                {
                    ["id"] = Account["id"],
                    ["cpf_cnpj"] = Account["cpf_cnpj"],
                    ["senha"] = Password
                };

                // Null: wrong password (the server's message is shown) or no connection.
                var user = await ApiRequest.LoginPassword(credentials);
                if (user == null)
                    return;

                IsBusyLogout = true;
                try
                {
                    await LoginFlow.StartSessionAsync(user);
                    await LoginFlow.ContinueAsync(user);
                }
                finally
                {
                    IsBusyLogout = false;
                }
            });
        }

        async void ForgotPassword()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ForgotPasswordPage($"{Account["cpf_cnpj"]}"));
            });
        }
    }
}
