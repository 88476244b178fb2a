/*
 * Replaces a temporary password. Save requires both fields to be filled and equal, then sends the
 * account id and the new password. On success it clears the temporary flag, stores the account as
 * the session and as the shell user, and resumes the login flow without checking the terms again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class ChangePasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// The logged-in user whose temporary password is replaced. Kept apart from User, which
        /// the base class reloads from the session on every appearance.
        /// </summary>
        public JObject Account { get; }

        [ObservableProperty]
        string newPassword;

        [ObservableProperty]
        string confirmNewPassword;

        [ObservableProperty]
        bool isPassword = true;

        public Command SaveCommand { get; }
        public Command ShowPasswordCommand { get; }

        public ChangePasswordViewModel(JObject user)
        {
            // With a null user the request goes out without an id.
            Account = user ?? new JObject();
            SaveCommand = new Command(Save);
            ShowPasswordCommand = new Command(() => IsPassword = !IsPassword);
        }

        async void Save()
        {
            if (string.IsNullOrWhiteSpace(NewPassword) || string.IsNullOrWhiteSpace(ConfirmNewPassword))
            {
                await Shell.Current.DisplayAlert("Atenção", "Preencha a nova senha e a confirmação.", "OK");
                return;
            }

            if (NewPassword != ConfirmNewPassword)
            {
                await Shell.Current.DisplayAlert("Atenção", "As senhas não conferem.", "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                var request = new JObject
                {
                    ["id"] = Account["id"],
                    ["password"] = NewPassword
                };

                // Null: refused (the server's message is shown) or no connection.
                if (await ApiRequest.ChangePassword(request) == null)
                    return;

                // Clearing the flag keeps ContinueAsync from opening this page again.
                Account["senha_temporaria"] = false;
                SessionService.SetUserSession(Account);
                AppShell.User = Account;

                await Shell.Current.DisplayAlert("Senha alterada", "Sua nova senha foi salva.", "OK");
                // False skips the terms check, which ContinueAsync already ran before sending the
                // user here.
                await LoginFlow.ContinueAsync(Account, false);
            });
        }
    }
}
