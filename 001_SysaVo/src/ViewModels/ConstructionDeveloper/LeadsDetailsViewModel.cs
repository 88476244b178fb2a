using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.ConstructionDeveloper;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// One lead's service: its number, kind, properties and the timeline of its releases. The menu
    /// opens the realtors on the service or the client's data.
    /// </summary>
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class LeadsDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject service;

        [ObservableProperty]
        private string userStatus;

        [ObservableProperty]
        private bool showMenu;

        [ObservableProperty]
        private bool isClosed;

        [ObservableProperty]
        private JArray properties;

        [ObservableProperty]
        private JArray releases;

        [ObservableProperty]
        private int popupId = -1;

        [ObservableProperty]
        private string popupSender;

        /// <summary>Set while the menu dialog is open, so its result is acted on once.</summary>
        private bool menuOpen;

        public Command OpenMenuCommand { get; }
        public Command PropertyDetailsCommand { get; }
        public Command RatingInfoCommand { get; }

        /// <summary>Set by the page; run once the releases are shown, to scroll to the newest.</summary>
        public Command CollectionUpdatedCommand { get; set; }

        public LeadsDetailsViewModel(JObject lead)
        {
            Service = lead;

            OpenMenuCommand = new Command(OpenMenu);
            PropertyDetailsCommand = new Command<JObject>(PropertyDetails);
            RatingInfoCommand = new Command(RatingInfo);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                // The developer follows the lead from the company's side (source 2).
                JObject apiResult = await ApiRequest.CustomerServiceReleases(User, Service, (int)SourceEnum.Funcionario);
                if (apiResult == null)
                    return;

                // The lead's row, completed by the service fields the server sends.
                var serviceData = (JObject)Service.DeepClone();
                if (apiResult["atendimento"] is JObject serviceDetails)
                {
                    foreach (var property in serviceDetails.Properties())
                        serviceData[property.Name] = property.Value.DeepClone();
                }
                serviceData["tipo_lve"] = ServiceKind($"{serviceData["locacao_venda"]}");
                IsClosed = $"{serviceData["aberta_fechada"]}" == "FECHADA";
                Service = serviceData;

                Properties = apiResult["imoveis"] as JArray ?? new JArray();

                var releaseList = apiResult["releases"] as JArray ?? new JArray();
                int.TryParse($"{apiResult["total"]}", out int total);
                // The releases come a page at a time, oldest first; the page shows them all.
                while (releaseList.Count < total)
                {
                    JObject nextPage = await ApiRequest.CustomerServiceReleases(User, Service, (int)SourceEnum.Funcionario, releaseList.Count);
                    var more = nextPage?["releases"] as JArray;
                    if (more == null || more.Count == 0)
                        break;
                    foreach (var item in more)
                        releaseList.Add(item);
                }

                JArray temperatures = null;
                foreach (JObject item in releaseList.OfType<JObject>())
                {
                    if (item["avaliacao"]?.Type == JTokenType.String && double.TryParse((string)item["avaliacao"], NumberStyles.Float, CultureInfo.InvariantCulture, out double rating))
                        item["avaliacao"] = rating;
                    item["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(item["avaliacao"]);

                    if (!JObjectHelper.GetVisibility(item["temperatura_nome"]))
                        item["temperatura_nome"] = item["temp"] ?? "";
                    item["temperatura_nome_"] = JObjectHelper.GetVisibility(item["temperatura_nome"]);
                    if (item.Value<bool>("temperatura_nome_") && !JObjectHelper.GetVisibility(item["temperatura_cor"]))
                    {
                        // A release names its temperature only; the colour comes from the list of
                        // temperatures, asked for once.
                        temperatures ??= await ApiRequest.CustomerServiceRealtorTemperatures() ?? new JArray();
                        item["temperatura_cor"] = temperatures.FirstOrDefault(t => $"{t["nome"]}" == $"{item["temperatura_nome"]}")?["cor"] ?? "";
                    }

                    var date = item["data"].DateTimeParser();
                    if (date != string.Empty)
                        item["data"] = date;
                }
                Releases = releaseList;

                ShowMenu = true;
            });

            await LoadUserStatus();

            CollectionUpdatedCommand?.Execute(null);
        }

        private async System.Threading.Tasks.Task LoadUserStatus()
        {
            // The client's status: the company side asks by the service's id_cliente.
            JArray status = await ApiRequest.CustomerServiceUserStatus(Service, SourceEnum.Funcionario);
            var first = status?.FirstOrDefault();
            if (first == null)
                return;
            UserStatus = JObjectHelper.GetVisibility(first["status"])
                ? $"{first["status"]}"
                : first.Value<bool?>("online") == true ? "Online" : "Offline";
        }

        private static string ServiceKind(string code)
        {
            switch (code)
            {
                case "L":
                    return "Locação";
                case "V":
                    return "Comprar";
                case "E":
                    return "Empreendimento";
                default:
                    return "";
            }
        }

        private async void OpenMenu()
        {
            await RunNavTaskAsync(async () =>
            {
                PopupId = -1;
                menuOpen = true;
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogNavigation((int)DialogListParam.LeadsDetailsActions));
            });
        }

        private async void PropertyDetails(JObject property)
        {
            if (property == null)
                return;

            await RunNavTaskAsync(async () =>
            {
                var details = new JObject(property);
                if (details["id"] == null)
                    details["id"] = property["id_imovel"];
                await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(details, false));
            });
        }

        private async void RatingInfo()
        {
            await Shell.Current.DisplayAlert("Avaliação", "A nota abaixo da foto é a média das avaliações que o corretor recebeu dos clientes. Sem nota, ele ainda não foi avaliado.", "Ok");
        }

        private async void MenuAction(int action)
        {
            await RunNavTaskAsync(async () =>
            {
                switch ((DialogLeadsDetailsActionsEnum)action)
                {
                    case DialogLeadsDetailsActionsEnum.Corretores:
                        await Shell.Current.Navigation.PushAsync(new RealtorListPage(Service));
                        break;
                    case DialogLeadsDetailsActionsEnum.DadosDoCliente:
                        await Shell.Current.Navigation.PushAsync(new Views.ConstructionDeveloper.ClientsDetailsPage(new JObject { { "id", Service["id_cliente"] } }));
                        break;
                }
            });
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                System.Enum.TryParse(value, out DialogListParam dialogListParam);
                // Shell hands the last result over again each time this page comes back on top;
                // only the first one after the menu was opened counts.
                if (dialogListParam == DialogListParam.LeadsDetailsActions && PopupId >= 0 && menuOpen)
                {
                    menuOpen = false;
                    // The result arrives while the dialog is still being closed; the next page is
                    // pushed once that navigation has ended.
                    var action = PopupId;
                    Device.BeginInvokeOnMainThread(() => MenuAction(action));
                }
                // Reset so the same choice made again still counts as a change.
                PopupSender = string.Empty;
            }
        }
    }
}
