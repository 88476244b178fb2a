using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Views.Login;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class ForgotPasswordSentViewModel : BaseViewModel
    {
        /// <summary>
        /// Where the temporary password went: the sms and email flags and the masked address. Kept
        /// apart from User, which the base class reloads from the session on every appearance.
        /// </summary>
        public JObject Sent { get; }

        [ObservableProperty]
        string masked;

        public Command LoginCommand { get; }

        public ForgotPasswordSentViewModel(JObject sent)
        {
            Sent = sent ?? new JObject();
            Masked = $"{Sent["masked"]}";
            LoginCommand = new Command(Login);
        }

        /// <summary>
        /// Back to the password (or CPF/CNPJ) page the user came from, dropping the
        /// forgotten-password pages in between.
        /// </summary>
        async void Login()
        {
            await RunNavTaskAsync(async () =>
            {
                var navigation = Shell.Current.Navigation;
                var stack = navigation.NavigationStack.ToList();
                for (int i = stack.Count - 2; i > 0; i--)
                {
                    if (stack[i] is PasswordPage || stack[i] is LoginPage)
                        break;
                    navigation.RemovePage(stack[i]);
                }
                await navigation.PopAsync();
            });
        }
    }
}
