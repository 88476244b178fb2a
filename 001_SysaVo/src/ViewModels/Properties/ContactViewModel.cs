/*
 * Sends a signed-in user's interest in a property as a service order. The constructor preselects
 * rent or buy from the property's "rent" key, and a missing key counts as rent. SendMessage checks
 * sign-in, the chosen interest and a non-blank message in that order, stopping with an alert at
 * the first failure. It then posts a copy of the property tagged with the interest and closes the
 * page on success.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// "Estou interessado": the client picks rent or buy and sends a message about a listed
    /// property; the agency receives it as a service order.
    /// </summary>
    public partial class ContactViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject property;
        [ObservableProperty]
        private List<TabItem> interest;
        [ObservableProperty]
        private TabItem selectedInterest;

        public Command<Editor> SendMessageCommand { get; }

        public ContactViewModel(JObject property)
        {
            Property = property;
            // Ids 0 (rent) and 1 (buy).
            Interest = TabItem.GetTenantSell(true, true);
            var rent = property["rent"] == null || (bool)property["rent"];
            SelectedInterest = Interest[rent ? 0 : 1];

            SendMessageCommand = new Command<Editor>(SendMessage);
        }

        private async void SendMessage(Editor editor)
        {
            // The editor's text is trimmed, so a message of only spaces counts as empty.
            var message = editor?.Text?.Trim();

            if (User is null)
            {
                await Shell.Current.DisplayAlert("Estou interessado", "Acesse sua conta para enviar sua mensagem.", "Ok");
                return;
            }

            if (SelectedInterest is null)
            {
                await Shell.Current.DisplayAlert("Estou interessado", "Escolha se o interesse é alugar ou comprar.", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(message))
            {
                await Shell.Current.DisplayAlert("Estou interessado", "Digite sua mensagem.", "Ok");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // A copy, so the "locacao_venda" tag never lands on the property the page is bound
                // to.
                var order = (JObject)Property.DeepClone();
                // Id 0 becomes "L"; any other id becomes "V".
                order["locacao_venda"] = SelectedInterest.Id == 0 ? "L" : "V";

                // A refusal is shown by the request itself and returns null.
                var result = await ApiRequest.CreateServiceOrder(User, order, message);
                if (result != null)
                {
                    await Shell.Current.DisplayAlert("Mensagem enviada", "Recebemos sua mensagem e logo entraremos em contato com você.", "Ok");
                    // Returns to the page that opened the form.
                    await Shell.Current.Navigation.PopAsync();
                }
            });
        }
    }
}
