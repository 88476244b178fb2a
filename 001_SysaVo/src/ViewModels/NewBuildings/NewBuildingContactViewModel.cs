/*
 * Sends the interest message from the page's Editor as a service order built from a copy of the
 * development marked "E". A guest is asked to log in first and empty text is refused; on success
 * it confirms and goes back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.NewBuildings
{
    /// <summary>
    /// "Estou interessado" for a development: the message goes to the agency as a service order
    /// of kind "E" (launch).
    /// </summary>
    public partial class NewBuildingContactViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject building;

        public Command<Editor> SendMessageCommand { get; }

        public NewBuildingContactViewModel(JObject building)
        {
            Building = building;
            SendMessageCommand = new Command<Editor>(SendMessage);
        }

        private async void SendMessage(Editor editor)
        {
            // Trimmed, so whitespace-only text counts as empty; a missing editor or text gives
            // null.
            var message = editor?.Text?.Trim();

            if (User is null)
            {
                await Shell.Current.DisplayAlert("Estou interessado", "Acesse sua conta para enviar sua mensagem.", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(message))
            {
                await Shell.Current.DisplayAlert("Estou interessado", "Digite sua mensagem.", "Ok");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // A copy, so the development bound to the page keeps its own "locacao_venda".
                var order = (JObject)Building.DeepClone();
                order["locacao_venda"] = "E";

                // A refusal is shown by the request itself and returns null.
                var result = await ApiRequest.CreateServiceOrder(User, order, message);
                if (result != null)
                {
                    await Shell.Current.DisplayAlert("Mensagem enviada", "Recebemos sua mensagem e logo entraremos em contato com você.", "Ok");
                    // Only a successful order leaves the page.
                    await Shell.Current.Navigation.PopAsync();
                }
            });
        }
    }
}
