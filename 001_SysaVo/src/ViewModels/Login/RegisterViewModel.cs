/*
 * Gathers the sign-up form, with the CPF/CNPJ and name carried over from the login data, and
 * checks it with Validate, which returns the first problem as a message. When the form passes,
 * Register sends the new account, confirms it, and logs in with the same digits-only CPF/CNPJ and
 * password. It then starts the session and continues the login flow. Privacy consent is not typed
 * in: it turns true when TermsViewModel sends TermsAgreedMessage, which it does when TermsView was
 * opened from this form.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Login;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class RegisterViewModel : BaseViewModel
    {
        /// <summary>
        /// Sent by TermsView when the privacy terms are accepted from this form.
        /// </summary>
        public const string TermsAgreedMessage = "TermsAgreed";

        [ObservableProperty]
        string name;

        [ObservableProperty]
        string cpfCnpj;

        [ObservableProperty]
        string phoneNumber;

        [ObservableProperty]
        string email;

        [ObservableProperty]
        string password;

        [ObservableProperty]
        string confirmPassword;

        [ObservableProperty]
        bool isPassword = true;

        [ObservableProperty]
        bool agreeToPrivacy = false;

        public Command RegisterCommand { get; }
        public Command ShowPasswordCommand { get; }
        public Command ShowTermsCommand { get; }

        public RegisterViewModel(JObject loginData)
        {
            // The CPF/CNPJ typed on the first page comes along; the rest is filled in here.
            CpfCnpj = $"{loginData?["cpf_cnpj"]}";
            // Interpolating a null token gives an empty string, so missing login data leaves both
            // fields empty for Validate to report.
            Name = $"{loginData?["nome"]}";

            RegisterCommand = new Command(Register);
            ShowPasswordCommand = new Command(() => IsPassword = !IsPassword);
            ShowTermsCommand = new Command(ShowTerms);

            // The subscription lasts until a successful login removes it; until then each
            // agreement from the terms page ticks the box.
            MessagingCenter.Subscribe<TermsViewModel>(this, TermsAgreedMessage, (sender) => AgreeToPrivacy = true);
        }

        /// <summary>
        /// The first problem found, or null when the form can be sent.
        /// </summary>
        public string Validate()
        {
            // Checks run in this order and stop at the first failure, so a form with empty fields
            // reports only that, even if other values are also wrong.
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(CpfCnpj) || string.IsNullOrWhiteSpace(PhoneNumber)
                || string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(ConfirmPassword))
                return "Preencha todos os campos.";
            if (!CpfCnpjUtils.IsValid(CpfCnpj))
                return "Digite um CPF ou CNPJ válido.";
            var phone = LoginFlow.Digits(PhoneNumber);
            // Counts digits only: "(11) 98765-4321" has 11 and passes, "98765-4321" has 9 and
            // fails.
            if (phone.Length < 10 || phone.Length > 11)
                return "Digite um celular válido com DDD.";
            var at = Email.IndexOf('@');
            if (at < 1 || Email.LastIndexOf('.') < at + 2 || Email.EndsWith("."))
                return "Digite um e-mail válido.";
            if (Password != ConfirmPassword)
                return "As senhas não conferem.";
            if (!AgreeToPrivacy)
                return "É preciso concordar com a política de privacidade.";
            return null;
        }

        async void Register()
        {
            var problem = Validate();
            if (problem != null)
            {
                await Shell.Current.DisplayAlert("Atenção", problem, "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // The same digits-only value is used for the sign-up and for the login below.
                var cpfCnpj = LoginFlow.Digits(CpfCnpj);
                var newUser = new JObject
                {
                    ["nome"] = Name.Trim(),
                    ["cpf_cnpj"] = cpfCnpj,
                    ["celular"] = LoginFlow.Digits(PhoneNumber),
                    ["email"] = Email.Trim(),
                    ["senha"] = Password,
                    ["concordo"] = 1
                };

                // Null: refused (the server's message is shown) or no connection.
                if (await ApiRequest.Register(newUser) == null)
                    return;

                // Shown before the login, so a failed login leaves the user on this form with the
                // account already created.
                await Shell.Current.DisplayAlert("Cadastro realizado", "Sua conta foi criada.", "OK");

                // The new account logs straight in with the password just chosen.
                var user = await ApiRequest.LoginPassword(new JObject
                {
                    ["cpf_cnpj"] = cpfCnpj,
                    ["senha"] = Password
                });
                if (user == null)
                    return;

                MessagingCenter.Unsubscribe<TermsViewModel>(this, TermsAgreedMessage);
                await LoginFlow.StartSessionAsync(user);
                await LoginFlow.ContinueAsync(user);
            });
        }

        async void ShowTerms()
        {
            await RunNavTaskAsync(async () =>
            {
                // Opened as not logged in with no account, so TermsViewModel.Agreed only sends
                // TermsAgreedMessage and pops back here.
                await Shell.Current.Navigation.PushAsync(new TermsView(false, null));
            });
        }
    }
}
