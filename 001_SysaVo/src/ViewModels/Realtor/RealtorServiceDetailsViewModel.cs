/*
 * Shows one customer service from the realtor's side and runs its actions. Load fetches the
 * details, merges them over a copy of the object given to the constructor, prepares the releases
 * for display and then asks for the client's status. Init, Refresh, a new release and a
 * temperature change all go through Load. Temperatures are fetched once and cached in a list that
 * both colours the releases and fills the choice dialog. The dialog's result comes back through
 * the PopupResultId and PopupSender query properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The realtor's side of one customer service: releases with the next action, the client's
    /// status and temperature, the service's properties, and its actions.
    /// </summary>
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class RealtorServiceDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject service;

        [ObservableProperty]
        private JArray properties;

        [ObservableProperty]
        private ObservableCollection<JObject> releases = new ObservableCollection<JObject>();

        [ObservableProperty]
        private string userStatus;

        [ObservableProperty]
        private bool isClosed;

        [ObservableProperty]
        private bool showMenu = true;

        [ObservableProperty]
        private string releaseText;

        /// <summary>
        /// Defaults to tomorrow. With NextActionTime below, the first proposal is tomorrow at
        /// 09:00, which passes the after-now check in AddRelease.
        /// </summary>
        [ObservableProperty]
        private DateTime nextActionDate = DateTime.Today.AddDays(1);

        [ObservableProperty]
        private TimeSpan nextActionTime = new TimeSpan(9, 0, 0);

        /// <summary>
        /// -1 means no dialog result; OnPopupSenderChanged ignores negative ids.
        /// </summary>
        [ObservableProperty]
        private int popupId = -1;

        [ObservableProperty]
        private string popupSender;

        /// <summary>
        /// Null until Load finds a permissoes object. OpenMenu then falls back to a set that allows
        /// everything and offers finishing only while the service is open.
        /// </summary>
        public JObject Permissions { get; private set; }

        /// <summary>
        /// Four fixed entries whose Id values are what DoAction switches on.
        /// </summary>
        public List<RealtorServiceActions> QuickActions { get; } = new List<RealtorServiceActions>
        {
            new RealtorServiceActions { Id = (int)RealtorServiceActionsEnum.LigarParaCliente, Text = "Ligar" },
            new RealtorServiceActions { Id = (int)RealtorServiceActionsEnum.DadosDoCliente, Text = "Cliente" },
            new RealtorServiceActions { Id = (int)RealtorServiceActionsEnum.RespostasPadroes, Text = "Respostas" },
            new RealtorServiceActions { Id = (int)RealtorServiceActionsEnum.Notas, Text = "Notas" }
        };

        /// <summary>
        /// Set by the page; run after the releases change so the list scrolls to the newest.
        /// </summary>
        public Command CollectionUpdatedCommand { get; set; }

        public Command OpenMenuCommand { get; }
        public Command AddReleaseCommand { get; }
        public Command TemperatureCommand { get; }
        public Command RatingInfoCommand { get; }
        public Command<JObject> PropertyDetailsCommand { get; }
        public Command<RealtorServiceActions> ActionCommand { get; }

        private List<DialogLists> temperatures = new List<DialogLists>();
        /// <summary>
        /// True from the opening of the temperature dialog until its first result is handled.
        /// </summary>
        private bool temperatureOpen;

        public RealtorServiceDetailsViewModel(JObject service)
        {
            Service = service ?? new JObject();
            // Set from the object given to the constructor, so the closed state holds before Load
            // answers; Load sets it again from the merged data.
            IsClosed = $"{Service["aberta_fechada"]}" == "FECHADA";
            OpenMenuCommand = new Command(OpenMenu);
            AddReleaseCommand = new Command(AddRelease);
            TemperatureCommand = new Command(ChooseTemperature);
            RatingInfoCommand = new Command(RatingInfo);
            PropertyDetailsCommand = new Command<JObject>(PropertyDetails);
            ActionCommand = new Command<RealtorServiceActions>(DoAction);
            RefreshCommand = new Command(Refresh);
        }

        public override async void Init()
        {
            // Loaded is set once RunTaskAsync returns, whether or not Load found details.
            await RunTaskAsync(Load);
            Loaded = true;
        }

        /// <summary>
        /// Runs Load outside RunTaskAsync and swallows any exception, so IsRefreshing is turned off
        /// even when Load fails.
        /// </summary>
        private async void Refresh()
        {
            IsRefreshing = true;
            try
            {
                await Load();
            }
            catch { }
            IsRefreshing = false;
        }

        /// <summary>
        /// The opener may hand over only the id (push notifications, a service just created), so
        /// everything is read again from the server.
        /// </summary>
        private async Task Load()
        {
            var details = await ApiRequest.CustomerServiceRealtorDetails(User, Service);
            if (details == null)
                return;

            // The object given to the constructor is cloned so it stays unchanged. The server's
            // fields win on the copy, and arrays such as imoveis are replaced whole, not merged
            // item by item.
            var merged = (JObject)Service.DeepClone();
            merged.Merge(details, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            var kind = $"{merged["locacao_venda"]}";
            // L, V and E map to their labels; any other code gives an empty label.
            merged["tipo_lve"] = kind == "L" ? "Locação" : kind == "V" ? "Comprar" : kind == "E" ? "Empreendimento" : "";

            if (!JObjectHelper.GetVisibility(merged["temperatura_nome"]))
                merged["temperatura_nome"] = "Temperatura";

            Permissions = merged["permissoes"] as JObject;
            Properties = merged["imoveis"] as JArray;
            IsClosed = $"{merged["aberta_fechada"]}" == "FECHADA";

            // Temperatures must be cached before the loop so each release can find its colour. A
            // failed request leaves the cache empty and every colour null.
            await LoadTemperatures();
            var list = (merged["releases"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            foreach (var release in list)
            {
                release["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(release["avaliacao"]);
                // A release carries the name of the temperature set with it ("temp").
                release["temperatura_nome"] = release["temp"];
                // A name not found in the cache gives a null colour.
                release["temperatura_cor"] = temperatures.FirstOrDefault(t => t.Text == $"{release["temp"]}")?.Color;
                release["temperatura_nome_"] = JObjectHelper.GetVisibility(release["temp"]);
                release["data"] = JObjectHelper.DateTimeParser(release["data"]);
            }
            // The releases are removed from Service; from here on the Releases collection holds
            // them.
            merged.Remove("releases");
            Service = merged;
            Releases = new ObservableCollection<JObject>(list);
            // Runs only after Releases is replaced, so the page acts on the new items; it does
            // nothing while the page has not set it.
            CollectionUpdatedCommand?.Execute(null);

            // Uses Service, now the merged object. Only the first entry's status is shown, and an
            // empty answer keeps the previous text.
            var status = await ApiRequest.CustomerServiceUserStatus(Service, SourceEnum.Funcionario);
            var first = status?.OfType<JObject>().FirstOrDefault();
            if (first != null)
                UserStatus = $"{first["status"]}";
        }

        private async void AddRelease()
        {
            if (IsClosed)
            {
                await Shell.Current.DisplayAlert("", "O atendimento está fechado.", "Ok");
                return;
            }
            // Whitespace-only text counts as empty.
            if (string.IsNullOrWhiteSpace(ReleaseText))
            {
                await Shell.Current.DisplayAlert("", "Escreva o release.", "Ok");
                return;
            }
            // Only the date of NextActionDate is kept and NextActionTime is added to it, so a time
            // of day carried by the date picker cannot shift the action.
            var nextAction = NextActionDate.Date + NextActionTime;
            if (nextAction <= DateTime.Now)
            {
                await Shell.Current.DisplayAlert("", "A próxima ação deve ser depois de agora.", "Ok");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // The text is trimmed when sent but cleared only when the server accepted it, so a
                // failed send keeps what was written.
                var result = await ApiRequest.CustomerServiceRealtorAddRelease(User, Service, nextAction, ReleaseText.Trim(), string.Empty);
                if (result != null)
                {
                    ReleaseText = string.Empty;
                    // The list and the calendar show the new next action.
                    MessagingCenter.Send<object>(this, "UpdateServiceList");
                    MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                    await Load();
                }
            });
        }

        private async void OpenMenu()
        {
            // In the fallback, finalizar follows IsClosed, so a closed service is not offered for
            // finishing.
            var permissions = Permissions ?? new JObject
            {
                ["exibir_cliente"] = true,
                ["exibir_corretor"] = true,
                ["alterar"] = true,
                ["finalizar"] = !IsClosed
            };
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new ActionServicePage(Service, permissions));
            });
        }

        private async void DoAction(RealtorServiceActions action)
        {
            if (action == null)
                return;
            await RunNavTaskAsync(async () =>
            {
                switch ((RealtorServiceActionsEnum)action.Id)
                {
                    case RealtorServiceActionsEnum.LigarParaCliente:
                        // Only the digits of cliente_celular are kept, so "(12) 3456-7890" dials
                        // 1234567890; a value with no digits gives the alert instead.
                        var phone = new string($"{Service["cliente_celular"]}".Where(char.IsDigit).ToArray());
                        if (string.IsNullOrEmpty(phone))
                            await Shell.Current.DisplayAlert("", "O cliente não tem telefone cadastrado.", "Ok");
                        else
                            await Launcher.OpenAsync($"tel:{phone}");
                        break;
                    case RealtorServiceActionsEnum.DadosDoCliente:
                        // The client page receives an object holding only the client id.
                        await Shell.Current.Navigation.PushAsync(new ClientsDetailsPage(new JObject { ["id"] = Service["id_cliente"] }));
                        break;
                    case RealtorServiceActionsEnum.RespostasPadroes:
                        // The chosen answer is added to the release being written.
                        MessagingCenter.Unsubscribe<string>(this, "AnswersMessage");
                        MessagingCenter.Subscribe<string>(this, "AnswersMessage", (answer) =>
                        {
                            MessagingCenter.Unsubscribe<string>(this, "AnswersMessage");
                            ReleaseText = string.IsNullOrWhiteSpace(ReleaseText) ? answer : $"{ReleaseText} {answer}";
                        });
                        await Shell.Current.Navigation.PushModalAsync(new AnswersPage());
                        break;
                    case RealtorServiceActionsEnum.Notas:
                        await Shell.Current.Navigation.PushAsync(new NotePage(Service));
                        break;
                }
            });
        }

        private async void ChooseTemperature()
        {
            // A closed service keeps its temperature; the tap does nothing.
            if (IsClosed)
                return;
            await RunNavTaskAsync(async () =>
            {
                await LoadTemperatures();
                // With no temperatures cached after the request, no dialog opens.
                if (temperatures.Count == 0)
                    return;
                // -1 is passed as the selected id when the service has no id_temperatura.
                int selected = Service.Value<int?>("id_temperatura") ?? -1;
                // Marks that the next Temperature result in OnPopupSenderChanged comes from this
                // opening.
                temperatureOpen = true;
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.Temperature, selected, temperatures));
            });
        }

        private async Task LoadTemperatures()
        {
            // The cache is filled at most once per view model. A null answer leaves it empty, so
            // the next call asks again.
            if (temperatures.Count > 0)
                return;
            var list = await ApiRequest.CustomerServiceRealtorTemperatures();
            if (list != null)
            {
                temperatures = list.OfType<JObject>()
                    .Select(x => new DialogLists { Id = x.Value<int>("id"), Text = $"{x["nome"]}", Color = $"{x["cor"]}", Icon = "" })
                    .ToList();
            }
        }

        private async void SetTemperature(int id)
        {
            await RunTaskAsync(async () =>
            {
                // The id chosen in the dialog is sent wrapped in an object under id; on null
                // nothing is reloaded.
                var result = await ApiRequest.CustomerServiceRealtorSetTemperature(Service, new JObject { ["id"] = id });
                if (result != null)
                {
                    MessagingCenter.Send<object>(this, "UpdateServiceList");
                    await Load();
                }
            });
        }

        private async void RatingInfo()
        {
            await Shell.Current.DisplayAlert("Avaliação", "Nota média que os clientes deram ao corretor.", "Ok");
        }

        private async void PropertyDetails(JObject property)
        {
            // A null parameter opens nothing.
            if (property == null)
                return;
            await RunNavTaskAsync(async () =>
            {
                // A property row may carry id_imovel or id; id_imovel is used when present.
                var param = new JObject { ["id"] = property["id_imovel"] ?? property["id"] };
                await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(param, false));
            });
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            Enum.TryParse(value, out DialogListParam sender);
            // Shell hands the last result over again each time this page comes back on top;
            // only the first one after the dialog was opened counts.
            if (sender == DialogListParam.Temperature && PopupId >= 0 && temperatureOpen)
            {
                temperatureOpen = false;
                SetTemperature(PopupId);
            }
            // Resetting the sender lets the next dialog result raise this hook again, even with
            // the same value.
            PopupSender = string.Empty;
        }
    }
}
