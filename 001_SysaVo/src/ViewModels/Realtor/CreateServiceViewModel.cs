/*
 * Collects a client's contact details, a service type tab, an optional media source and a list of
 * properties or buildings, then submits them as a new customer service and opens its details page.
 * The constructor prefills contact fields and selects the first tab, and that selection resets the
 * property list through OnSelectedTabItemChanged. Init loads the media types, and SelectMediaType
 * keeps a single one flagged. SelectProperty opens a picker page and registers a one-shot message
 * handler that replaces SelectedProperties with the picked items. CreateService validates the
 * fields, builds the request and, on success, replaces this page with the details page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using SysaVo.Views.SelectingServices;
using Newtonsoft.Json.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using SysaVo.Messages;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace SysaVo.ViewModels.Realtor
{
    public partial class CreateServiceViewModel : BaseViewModel
    {
        /// <summary>
        /// Media types as returned by the API; each item gets a "selected" flag that
        /// SelectMediaType keeps on one item at a time.
        /// </summary>
        [ObservableProperty] private JArray mediaTypes;
        [ObservableProperty] private JObject selectedMediaType;

        [ObservableProperty] private string cpf;
        [ObservableProperty] private string name;
        [ObservableProperty] private string phoneNumber;
        [ObservableProperty] private string email;
        [ObservableProperty] private string notes;

        /// <summary>
        /// Tab ids 0, 1 and 2 choose the picker in SelectProperty, and TabItem.GetServiceTypeLetter
        /// turns the selected tab into the letter sent as "locacao_venda".
        /// </summary>
        [ObservableProperty] private List<TabItem> tabItems = TabItem.GetServiceTypes();
        [ObservableProperty] private TabItem selectedTabItem;
        [ObservableProperty] private ObservableCollection<JObject> selectedProperties;

        public CreateServiceViewModel(JObject client)
        {
            if (client != null)
            {
                // A field is copied only when GetVisibility returns true for its token; otherwise
                // it is left as an empty string.
                Name = client["nome"].GetVisibility() ? client["nome"].ToString() : "";
                Cpf = client["cpf"].GetVisibility() ? client["cpf"].ToString() : "";
                PhoneNumber = client["celular"].GetVisibility() ? client["celular"].ToString() : "";
                Email = client["email"].GetVisibility() ? client["email"].ToString() : "";
            }

            // Assigning the first tab runs OnSelectedTabItemChanged, which gives
            // SelectedProperties its empty collection before any command uses it.
            SelectedTabItem = TabItems[0];
        }

        public override async void Init()
        {
            IsBusy = true;
            try
            {
                // Any exception is swallowed, so a failed request leaves MediaTypes unchanged and
                // still clears IsBusy.
                var mediaTypes = await ApiRequest.CustomerServiceMediaTypes(User);
                if (mediaTypes != null)
                {
                    foreach (var mediaType in mediaTypes)
                    {
                        mediaType["selected"] = false;
                    }
                    MediaTypes = mediaTypes;
                }
            }
            catch { }

            IsBusy = false;
        }

        [RelayCommand]
        private void SelectMediaType(JObject mediaType)
        {
            // The chosen item is flagged first, so writing it back into its matching slot stores
            // it already selected.
            mediaType["selected"] = true;

            var count = MediaTypes.Count;
            for (var i = 0; i < count; i++)
            {
                if (MediaTypes[i]["id"].ToString() == mediaType["id"].ToString())
                    MediaTypes[i] = mediaType;
                else
                {
                    // Only items that are currently flagged are cleared and written back, which
                    // leaves unchanged slots untouched.
                    if ((bool)MediaTypes[i]["selected"])
                    {
                        var mt = MediaTypes[i];
                        mt["selected"] = false;
                        MediaTypes[i] = mt;
                    }
                }
            }

            SelectedMediaType = mediaType;
        }

        [RelayCommand]
        private async Task CreateService()
        {
            // The CPF is optional, but a non-empty value must pass CpfCnpjUtils.IsValid before any
            // other check runs.
            if (!string.IsNullOrEmpty(Cpf) && !CpfCnpjUtils.IsValid(Cpf))
            {
                await Shell.Current.DisplayToastAsync("CPF ou CNPJ inválido.");
                return;
            }

            if (string.IsNullOrWhiteSpace(Name))
            {
                await Shell.Current.DisplayToastAsync("Por favor, insira o nome do cliente.");
                return;
            }

            if (string.IsNullOrWhiteSpace(PhoneNumber) || string.IsNullOrWhiteSpace(Email))
            {
                await Shell.Current.DisplayToastAsync("E-mail e telefone são obrigatórios.");
                return;
            }

            if (SelectedProperties?.Count == 0)
            {
                await Shell.Current.DisplayToastAsync("Selecione pelo menos um imóvel ou empreendimento.");
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                IsBusy = true;

                var properties = "";
                foreach (var property in SelectedProperties)
                {
                    properties += property["id"] + ",";
                }

                // Drops the trailing comma, so ids 12 and 40 give "12,40," and then "12,40".
                properties = string.IsNullOrEmpty(properties) ? "" : properties.Remove(properties.Length - 1);

                var media = SelectedMediaType != null ? SelectedMediaType["nome"].ToString() : "";
                var type = TabItem.GetServiceTypeLetter(SelectedTabItem);

                var service = new JObject
                {
                    ["cpf"] = Cpf,
                    ["nome"] = Name,
                    ["telefone"] = PhoneNumber,
                    ["email"] = Email,
                    ["locacao_venda"] = type,
                    ["midia"] = media,
                    ["observacao"] = Notes,
                    ["id_imovel"] =
                        (type == "L" || type == "V") ? $"[{properties}]" : "null",
                    ["id_edi_cond"] = type == "E" ? $"[{properties}]" : "null"
                };

                var rs = await ApiRequest.CustomerServiceRealtorCreate(User, service);
                // Success is judged only by the response carrying an "id_ordem_atendimento" that
                // passes GetVisibility; otherwise nothing is sent or navigated and only IsBusy is
                // cleared.
                if (rs != null && rs["id_ordem_atendimento"].GetVisibility())
                {
                    MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                    MessagingCenter.Send<object>(this, "UpdateServiceList");

                    // The topmost page is removed before the details page is pushed, so going back
                    // from the details page skips this form.
                    var page = Shell.Current.Navigation.NavigationStack.LastOrDefault();
                    Shell.Current.Navigation.RemovePage(page);

                    // Only the first space-separated word of the name is shown, so "Ana Souza"
                    // gives "Ana".
                    var cname = Name.Split(" ");
                    var operationType = "";
                    // Maps the operation letter in the response to a label; any other letter
                    // leaves it empty.
                    operationType = rs["operacao"].ToString() == "L" ? "Locação" : operationType;
                    operationType = rs["operacao"].ToString() == "V" ? "Comprar" : operationType;
                    operationType = rs["operacao"].ToString() == "E" ? "Empreendimento" : operationType;

                    // fake json to open details
                    var newService = new JObject()
                    {
                        ["id"] = rs["id_ordem_atendimento"],
                        ["cliente_pnome"] = cname[0],
                        ["tempe_cor"] = "",
                        ["tipo_lve"] = operationType
                    };

                    await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(newService));
                    await Shell.Current.DisplayToastAsync("Atendimento criado");
                }

                IsBusy = false;
            });
        }

        [RelayCommand]
        private async Task SelectProperty()
        {
            await RunNavTaskAsync(async () =>
            {
                // Drops any handler left over from an earlier tap, because WeakReferenceMessenger
                // throws when the same recipient registers twice for one message type.
                WeakReferenceMessenger.Default.Unregister<SelectPropertiesMessage>(this);
                switch (SelectedTabItem.Id)
                {
                    case 0:
                        WeakReferenceMessenger.Default.Register<SelectPropertiesMessage>(this, (recipient, message) =>
                        {
                            var jarray = message.Value;
                            foreach (var property in jarray)
                            {
                                // The first thumbnail becomes the picture only when the "thumbs_"
                                // flag is true.
                                if ((bool)property["thumbs_"])
                                {
                                    property["picture"] = property["thumbs"][0]["image"];
                                }

                                property["title"] = property["tipo"];
                                // The rent value is formatted as pt-BR currency, so 1500 shows as
                                // "R$ 1.500,00"; tab 1 formats "valor" the same way.
                                property["subtitle"] = $"{string.Format(new CultureInfo("pt-BR"), "{0:C2}", property["valor_aluguel"])}";
                            }

                            SelectedProperties = new ObservableCollection<JObject>(jarray);
                            // Unregistering inside the handler makes it one-shot, so only the
                            // first selection message after opening the picker is applied.
                            WeakReferenceMessenger.Default.Unregister<SelectPropertiesMessage>(this);
                        });

                        // The current selection is passed in so the picker opens with those items
                        // already chosen.
                        await Shell.Current.Navigation.PushAsync(
                            new PropertiesPage(SelectedProperties.ToList(), true));
                        break;
                    case 1:
                        WeakReferenceMessenger.Default.Register<SelectPropertiesMessage>(this, (recipient, message) =>
                        {
                            var jarray = message.Value;
                            foreach (var property in jarray)
                            {
                                if ((bool)property["thumbs_"])
                                {
                                    property["picture"] = property["thumbs"][0]["image"];
                                }

                                property["title"] = property["tipo"];
                                property["subtitle"] = $"{string.Format(new CultureInfo("pt-BR"), "{0:C2}", property["valor"])}";
                            }

                            SelectedProperties = new ObservableCollection<JObject>(jarray);
                            WeakReferenceMessenger.Default.Unregister<SelectPropertiesMessage>(this);
                        });

                        await Shell.Current.Navigation.PushAsync(
                            new PropertiesPage(SelectedProperties.ToList(), false));
                        break;
                    case 2: // EMPREENDIMENTO
                        WeakReferenceMessenger.Default.Register<SelectPropertiesMessage>(this, (recipient, message) =>
                        {
                            var jarray = message.Value;
                            foreach (var property in jarray)
                            {

                                // Buildings use their own fields: photo thumbnail, building name,
                                // and "city, state" as subtitle.
                                property["picture"] = property["foto_thumb"];
                                property["title"] = property["nome_edificio"];
                                property["subtitle"] = $"{property["cidade"]}, {property["estado"]}";
                            }

                            SelectedProperties = new ObservableCollection<JObject>(jarray);
                            WeakReferenceMessenger.Default.Unregister<SelectPropertiesMessage>(this);
                        });

                        await Shell.Current.Navigation.PushAsync(
                            new BuildingPage(SelectedProperties.ToList()));
                        break;
                }
            });
        }

        [RelayCommand]
        private void RemoveProperty(JObject property)
        {
            // Removal matches the JObject reference, so it only affects items held in
            // SelectedProperties.
            SelectedProperties.Remove(property);
        }

        /// <summary>
        /// Changing tab clears both the session selection and the list, so items picked under one
        /// type are never submitted under another type letter.
        /// </summary>
        partial void OnSelectedTabItemChanged(TabItem value)
        {
            SessionService.RemoveSelectedProperties();
            SelectedProperties = new ObservableCollection<JObject>();
        }
    }
}
