using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Login;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Login
{
    /// <summary>
    /// Steps shared by every way into the app (password, new account, accepted terms, changed
    /// password): the session is started once, then the user goes through the pending terms and a
    /// temporary password before reaching the menu; only then is the session stored.
    /// </summary>
    public static class LoginFlow
    {
        public static async Task StartSessionAsync(JObject user)
        {
            AppShell.User = user;

            // Push token: the server is told which device belongs to this client.
            try
            {
                var tokenService = DependencyService.Get<IFirebaseTokenService>();
                if (tokenService != null)
                {
                    var token = await tokenService.GetTokenAsync();
                    await ApiRequest.UpdateToken(user, token);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            ApiRequest.SaveOnline(user);

            // Staff accounts carry "usuario" with a non-zero id; their functions turn on the
            // Logs tab, and an active agent gets the agent tab.
            if (JObjectHelper.GetVisibility(user["usuario"]) && JObjectHelper.GetVisibilityFilterZero(user["usuario"]["id"]))
            {
                var functions = await ApiRequest.GetUserFunctions(user);
                var names = functions?["funcoes"] as JArray;
                SessionService.SetLogItem(names != null && names.Any(f => $"{f}" == "logs"));
                if (AppShell.RequestsItem != null)
                    AppShell.SetRequestsItem();

                var active = await ApiRequest.CheckUserActive(user);
                if (AppShell.RealtorItem != null)
                    AppShell.SetRealtorItem(active);
            }
        }

        /// <summary>
        /// Opens the terms when the consent is pending, then the password change when the password
        /// is temporary, and the menu otherwise.
        /// </summary>
        public static async Task ContinueAsync(JObject user, bool checkTerms = true)
        {
            if (checkTerms && await IsTermsPendingAsync(user))
            {
                await Shell.Current.Navigation.PushAsync(new TermsView(true, user));
                return;
            }

            if (IsTrue(user["senha_temporaria"]))
            {
                await Shell.Current.Navigation.PushAsync(new ChangePasswordPage(user));
                return;
            }

            // The session is kept only now: leaving the terms or the password change by the back
            // key must not open the menu at the next start.
            SessionService.SetUserSession(user);

            // The login pages are dropped from the start section, so a later logout does not
            // land on them again.
            var loginSection = Shell.Current.CurrentItem?.CurrentItem;
            await Shell.Current.GoToAsync("//MenuPage");
            if (loginSection != null && loginSection.Navigation.NavigationStack.Count > 1)
            {
                await loginSection.Navigation.PopToRootAsync(false);
            }
        }

        public static async Task<bool> IsTermsPendingAsync(JObject user)
        {
            var lgpd = await ApiRequest.GetUserLGPD(user);
            return lgpd != null && JObjectHelper.GetVisibility(lgpd["termo"]) && !IsTrue(lgpd["concordo"]);
        }

        /// <summary>
        /// The server sends flags as booleans, numbers or text ("1", "true", "S").
        /// </summary>
        public static bool IsTrue(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return false;
            if (token.Type == JTokenType.Boolean)
                return (bool)token;
            var text = token.ToString().Trim();
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("S", StringComparison.OrdinalIgnoreCase);
        }

        public static string Digits(string text)
        {
            var digits = new System.Text.StringBuilder();
            foreach (var c in text ?? "")
            {
                if (char.IsDigit(c))
                    digits.Append(c);
            }
            return digits.ToString();
        }
    }
}
