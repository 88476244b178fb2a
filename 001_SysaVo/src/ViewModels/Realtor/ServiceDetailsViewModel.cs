/*
 * Shows one customer service to the client and lets them talk to its realtors. The constructor
 * takes the service object and reads whether it is closed. Init then fetches the full details and
 * merges them over a copy of that object, formats the display fields, and loads the releases and
 * the user's status. LoadReleases rebuilds the message list from the server and sets the flags the
 * page binds to on each entry. AddRelease shows a pending entry before the server call. The menu,
 * property and review commands push other pages and hand Service to them, and the menu's choice
 * comes back through PopupId.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The client's side of one customer service: its summary, the message thread with the
    /// realtors, and the menu (realtors, order data, finish).
    /// </summary>
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    public partial class ServiceDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The current service object. Init assigns a new merged object so the change notification
        /// fires, and LoadReleases writes the last release's id into whichever object is current.
        /// </summary>
        [ObservableProperty]
        private JObject service;

        /// <summary>
        /// The imoveis array from the latest releases reply; a reply without one leaves the
        /// previous array in place.
        /// </summary>
        [ObservableProperty]
        private JArray properties;

        [ObservableProperty]
        private ObservableCollection<JObject> releases = new ObservableCollection<JObject>();

        /// <summary>
        /// The status text of the first entry the status request returns; it stays unchanged when
        /// that request gives nothing.
        /// </summary>
        [ObservableProperty]
        private string userStatus;

        /// <summary>
        /// True when aberta_fechada is "FECHADA" or the isclosed flag is true. It blocks
        /// AddRelease, is passed to the menu dialog, and goes into the review's
        /// flag_ocorrencia_fechada.
        /// </summary>
        [ObservableProperty]
        private bool isClosed;

        [ObservableProperty]
        private bool showExpander;

        [ObservableProperty]
        private string releaseText = string.Empty;

        /// <summary>
        /// -1 means no menu choice. It is filled through the PopupResultId query property, and
        /// ShowMenu resets it both before opening the dialog and after acting on it.
        /// </summary>
        [ObservableProperty]
        private int popupId = -1;

        /// <summary>
        /// Set by the page; run after the releases change so the list scrolls to the newest.
        /// </summary>
        public Command CollectionUpdatedCommand { get; set; }

        /// <summary>
        /// The back icon's file for the app's theme; the page sets it when it appears.
        /// </summary>
        public string ArrowBackImage => Application.Current.RequestedTheme == OSAppTheme.Dark ? "arrow_back_dark.png" : "arrow_back_light.png";

        public Command ShowMenuCommand { get; }
        public Command AddReleaseCommand { get; }
        public Command<JObject> PropertyDetailsCommand { get; }
        public Command<JObject> ReviewCommand { get; }

        public ServiceDetailsViewModel(JObject service)
        {
            // A null service becomes an empty object, so the key lookups below read null instead
            // of throwing.
            Service = service ?? new JObject();
            IsClosed = IsClosedService(Service);
            ShowMenuCommand = new Command(ShowMenu);
            AddReleaseCommand = new Command(AddRelease);
            PropertyDetailsCommand = new Command<JObject>(PropertyDetails);
            ReviewCommand = new Command<JObject>(Review);
            RefreshCommand = new Command(Refresh);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var details = await ApiRequest.CustomerServiceUserDetails(User, Service);
                // Only a reply holding an atendimento object changes Service. Otherwise the
                // constructor's object stays, and the releases and status still load.
                if (details?["atendimento"] is JObject current)
                {
                    // Merging into a copy keeps the fields that only the passed object has, while
                    // values from the reply replace matching keys.
                    var merged = (JObject)Service.DeepClone();
                    merged.Merge(current);
                    // Formatting before the assignment means the first change notification already
                    // carries tipo_lve and the visibility flags.
                    PrepareService(merged);
                    IsClosed = IsClosedService(merged);
                    Service = merged;
                }
                await LoadReleases();
                await LoadUserStatus();
            });
            // Set once RunTaskAsync has returned, whatever the requests found.
            Loaded = true;
        }

        private static bool IsClosedService(JObject service)
        {
            // Interpolation turns a missing key into "", so a service without aberta_fechada and
            // without isclosed counts as open.
            return $"{service["aberta_fechada"]}" == "FECHADA" || (service.Value<bool?>("isclosed") ?? false);
        }

        private static void PrepareService(JObject service)
        {
            var kind = $"{service["locacao_venda"]}";
            // For example, "L" gives "Locação", while an unknown or missing code gives an empty
            // label.
            service["tipo_lve"] = kind == "L" ? "Locação" : kind == "V" ? "Comprar" : kind == "E" ? "Empreendimento" : "";
            service["valor_"] = JObjectHelper.GetVisibilityFilterZero(service["valor"]);
            // valor is reformatted only when its visibility flag is set, so zero or absent values
            // keep their raw form.
            if ((bool)service["valor_"])
                service["valor"] = JObjectHelper.DecimalFormat(service["valor"]);
            service["dormitorios_"] = JObjectHelper.GetVisibilityFilterZero(service["dormitorios"]);
            service["garagens_"] = JObjectHelper.GetVisibilityFilterZero(service["garagens"]);
        }

        private async Task LoadReleases()
        {
            var result = await ApiRequest.CustomerServiceReleases(User, Service, (int)SourceEnum.Cliente);
            // A null reply leaves Releases and Properties as they were.
            if (result == null)
                return;

            if (result["imoveis"] is JArray properties)
                Properties = properties;

            // A missing or non-array releases value gives an empty list, and entries that are not
            // objects are dropped.
            var list = (result["releases"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            foreach (var release in list)
            {
                // Messages the client wrote show on the right; the realtors' on the left.
                release["sender"] = $"{release["origem"]}" == ((int)SourceEnum.Cliente).ToString();
                // avaliado_ falls back to the avaliacao value when a release has no avaliado key.
                release["avaliado_"] = JObjectHelper.GetVisibilityFilterZero(release["avaliado"] ?? release["avaliacao"]);
                release["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(release["avaliacao"]);
                // temp marks a message not yet taken by the server.
                release["temp"] = false;
                // The raw data value is replaced by its parsed form, which is what the page shows.
                release["data"] = JObjectHelper.DateTimeParser(release["data"]);
            }

            // An empty list leaves the previously stored last release id untouched.
            if (list.Count > 0)
                Service["codigo_ultimo_release"] = list.Last()["id"];

            // The whole collection is replaced, which also drops any pending entry that AddRelease
            // added.
            Releases = new ObservableCollection<JObject>(list);
            ShowExpander = true;
            // Runs after the replacement so the page scrolls to the newest entry.
            CollectionUpdatedCommand?.Execute(null);
        }

        private async Task LoadUserStatus()
        {
            var status = await ApiRequest.CustomerServiceUserStatus(Service, SourceEnum.Cliente);
            var first = status?.OfType<JObject>().FirstOrDefault();
            if (first != null)
                UserStatus = $"{first["status"]}";
        }

        /// <summary>
        /// Reloads only the releases, not the details or the status. Any exception is swallowed so
        /// IsRefreshing is always switched back off.
        /// </summary>
        private async void Refresh()
        {
            IsRefreshing = true;
            try
            {
                await LoadReleases();
            }
            catch { }
            IsRefreshing = false;
        }

        private async void AddRelease()
        {
            if (IsClosed)
                return;
            if (string.IsNullOrWhiteSpace(ReleaseText))
            {
                await Shell.Current.DisplayAlert("", "Escreva a mensagem.", "Ok");
                return;
            }

            // The trimmed text is both shown in the pending entry and sent to the server.
            var text = ReleaseText.Trim();
            // The message shows at once with a clock until the server takes it.
            var pending = new JObject
            {
                ["sender"] = true,
                ["temp"] = true,
                ["descricao"] = text,
                ["data"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                ["avaliado_"] = false,
                ["avaliacao_"] = false
            };
            Releases.Add(pending);
            CollectionUpdatedCommand?.Execute(null);
            // The box is cleared before the request; a failed request puts the text back.
            ReleaseText = string.Empty;

            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.CustomerServiceAddRelease(User, Service, text);
                // A null result counts as failure: the pending entry is removed and the text
                // restored so the user can resend. On success, LoadReleases replaces the pending
                // entry with the server's list.
                if (result == null)
                {
                    Releases.Remove(pending);
                    ReleaseText = text;
                    return;
                }
                await LoadReleases();
            });
        }

        private async void ShowMenu()
        {
            await RunNavTaskAsync(async () =>
            {
                // Clearing the value first keeps a stale choice from an earlier dialog from being
                // acted on.
                PopupId = -1;
                var modalPage = new CustomDialogNavigation((int)DialogListParam.CustomerServiceDetails, serviceClosed: IsClosed);
                modalPage.Disappearing += async (sender, args) =>
                {
                    // The choice arrives through PopupResultId as the dialog closes.
                    await Task.Delay(20);
                    // 0 opens the realtors, 1 the order data, and 2 the end of service. -1
                    // (dismissed) or any other value does nothing.
                    switch (PopupId)
                    {
                        case 0:
                            await Shell.Current.Navigation.PushAsync(new RealtorInAttendancePage(Service));
                            break;
                        case 1:
                            await Shell.Current.Navigation.PushAsync(new OrderDataPage(Service, true));
                            break;
                        case 2:
                            await Shell.Current.Navigation.PushAsync(new EndOfServicePage(Service, SourceEnum.Cliente));
                            break;
                    }
                    // Reset after acting so the next dialog starts from no choice.
                    PopupId = -1;
                };
                await Shell.Current.Navigation.PushModalAsync(modalPage);
            });
        }

        private async void PropertyDetails(JObject property)
        {
            if (property == null)
                return;
            await RunNavTaskAsync(async () =>
            {
                // The property id comes from id_imovel, falling back to id.
                var param = new JObject { ["id"] = property["id_imovel"] ?? property["id"] };
                await Shell.Current.Navigation.PushAsync(new Views.Properties.PropertyDetailsPage(param));
            });
        }

        private async void Review(JObject release)
        {
            // Only the realtors' messages can be rated, once each.
            if (release == null || (release.Value<bool?>("sender") ?? false) || (release.Value<bool?>("avaliado_") ?? false))
                return;

            await RunNavTaskAsync(async () =>
            {
                // Unit and department come from the release, falling back to the service's own
                // values.
                var review = new JObject
                {
                    ["tipo_acesso"] = (int)SourceEnum.Cliente,
                    ["id_cliente"] = User?["id"],
                    ["id_usuario_avaliado"] = release["id_usuario"],
                    ["id_unidade"] = release["id_unidade"] ?? Service["id_unidade"],
                    ["id_departamento"] = release["id_departamento"] ?? Service["id_departamento"],
                    ["flag_ocorrencia_fechada"] = IsClosed ? 1 : 0,
                    ["id_ordem_atendimento"] = Service["id"],
                    ["id_ordem_atendimento_release"] = release["id"],
                    ["nome"] = release["usuario_nome"],
                    ["foto"] = release["usuario_foto"]
                };
                var page = new RealtorReviewPage(review);
                // When the review page goes away, the releases are reloaded so the rated message's
                // avaliado_ flag is refreshed.
                page.Disappearing += async (sender, args) => await LoadReleases();
                await Shell.Current.Navigation.PushAsync(page);
            });
        }
    }
}
