/*
 * Sends a temporary password by SMS or e-mail for the account found by the lookup. Each command
 * posts the whole account to its API call. On success it opens the sent page with flags for the
 * channel used and the matching masked address taken from the account.
 */
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Login;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    public partial class ForgotPasswordSendCodeViewModel : BaseViewModel
    {
        /// <summary>
        /// The account returned by the forgotten-password lookup (codigo_cliente, sms_ativo, and
        /// the masked sms and email). Kept apart from User, which the base class reloads from the
        /// session on every appearance.
        /// </summary>
        public JObject Account { get; }

        public Command SmsCommand { get; }
        public Command EmailCommand { get; }

        public ForgotPasswordSendCodeViewModel(JObject account)
        {
            // A null account becomes an empty object, so the calls and the masked text get no
            // values.
            Account = account ?? new JObject();
            SmsCommand = new Command(Sms);
            EmailCommand = new Command(Email);
        }

        async void Sms()
        {
            await RunTaskAsync(async () =>
            {
                // When the call returns false, the user stays on this page to try again or pick
                // the other channel.
                if (await ApiRequest.ForgotPasswordSms(Account))
                {
                    // The next page shows only the masked phone kept in the account.
                    await Shell.Current.Navigation.PushAsync(new ForgotPasswordSentPage(new JObject
                    {
                        ["sms"] = true,
                        ["email"] = false,
                        ["masked"] = Account["sms"]
                    }));
                }
            });
        }

        async void Email()
        {
            await RunTaskAsync(async () =>
            {
                if (await ApiRequest.ForgotPasswordEmail(Account))
                {
                    await Shell.Current.Navigation.PushAsync(new ForgotPasswordSentPage(new JObject
                    {
                        ["sms"] = false,
                        ["email"] = true,
                        ["masked"] = Account["email"]
                    }));
                }
            });
        }
    }
}
