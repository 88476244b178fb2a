/*
 * A view model that pages through the realtor's property listings from the API and adds display
 * fields to each JSON row. It lets the user toggle properties into a selection that is sent back
 * through WeakReferenceMessenger. The constructor seeds the selection and the filter. Init loads
 * one page at a time, and refresh, search, filter, pickups and sort each replace PropertiesList,
 * reset page to 0 and call Init again. The detail and filter pages reply through one-shot
 * messenger registrations. Any toggle sets changed, which makes back or shell navigation ask
 * whether to save, unless the view model's own navigation has set navigating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views;
using SysaVo.Views.Dialog;
using SysaVo.Views.Filter;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.SelectingServices
{

    [QueryProperty(nameof(IdSort), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class PropertiesViewModel : BaseViewModel
    {
        /// <summary>
        /// Sent with every list request. It is loaded from the session in the constructor, replaced
        /// by the filter page's reply, and gets IdSort from the sort dialog.
        /// </summary>
        private PropertiesFilter RealtorPropertiesFilter { get; set; }
        public Command BackCommand { get; }
        public Command LoadMoreCommand { get; }
        public Command<JObject> SelectImageCommand { get; }
        public Command SortCommand { get; }
        public Command FilterCommand { get; }
        public Command PickupsCommand { get; }
        public Command SearchCommand { get; }
        [ObservableProperty]
        private RangeObservableCollection<JObject> propertiesList = new RangeObservableCollection<JObject>();
        [ObservableProperty]
        private JObject selectedProperty;
        [ObservableProperty]
        private int total;
        [ObservableProperty]
        private bool isPickupsSelected = false;
        [ObservableProperty]
        private int idSort = 3;
        [ObservableProperty]
        private string _searchText;
        [ObservableProperty]
        private string popupSender = null;

        /// <summary>
        /// Copied into RealtorPropertiesFilter.Rent in the constructor.
        /// </summary>
        private bool rent = false;

        /// <summary>
        /// Pages loaded so far; Init increments it before each request and decrements it when a
        /// request fails.
        /// </summary>
        private int page = 0;

        private readonly int requestsPerPage = 15;

        [ObservableProperty]
        private ObservableCollection<JObject> selectedPropertiesList = new ObservableCollection<JObject>();

        /// <summary>
        /// Set by every toggle and never cleared here; while true, leaving the page prompts to
        /// save.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// True while this view model drives its own navigation, so Current_Navigating skips the
        /// save prompt.
        /// </summary>
        private bool navigating = false;

        /// <summary>
        /// A null properties list leaves the selection as the empty collection created by the field
        /// initializer.
        /// </summary>
        public PropertiesViewModel(List<JObject> properties, bool rent)
        {
            this.rent = rent;

            if (properties != null)
            {
                SelectedPropertiesList = new ObservableCollection<JObject>(properties);
            }

            // Load-more runs Init directly; the guard inside Init decides whether another page
            // exists.
            LoadMoreCommand = new Command(Init);
            SelectImageCommand = new Command<JObject>(SelectImage);
            SortCommand = new Command(Sort);
            FilterCommand = new Command(Filter);
            PickupsCommand = new Command(Pickups);
            SearchCommand = new Command(Refresh);
            RefreshCommand = new Command(Refresh);
            BackCommand = new Command(ConfirmBack);

            // Blocks on the session read. If it yields null, a new default filter is used instead.
            RealtorPropertiesFilter = SessionService.GetPropertiesFilter(PropertiesFilterTypeEnum.Realtor).Result;

            if (RealtorPropertiesFilter == null)
                RealtorPropertiesFilter = new PropertiesFilter();

            // Rent is always overwritten with the constructor argument, whatever the stored filter
            // held.
            RealtorPropertiesFilter.Rent = rent;
        }

        public override void ViewAppearing()
        {
            // Subscribing here and unsubscribing on disappear limits the save prompt to while this
            // page is shown.
            Shell.Current.Navigating += Current_Navigating;
        }

        public override void ViewDisappearing()
        {
            Shell.Current.Navigating -= Current_Navigating;
        }

        public override async void Init()
        {
            // page 0 always passes, so resets reload. Later pages stop while busy, while
            // refreshing, or once all rows are in: with Total 40, page 2 (30 < 40) loads page 3,
            // but page 3 (45 ≥ 40) stops.
            if (page > 0 && (IsBusy || IsRefreshing || !(page * requestsPerPage < Total)))
                return;

            // During a pull-to-refresh IsBusy stays false; the guard above still blocks further
            // pages while IsRefreshing is set.
            IsBusy = !IsRefreshing;
            // Snapshot of the collection this request belongs to; a reset during the await swaps
            // PropertiesList, and the response is then ignored.
            var list = PropertiesList;

            try
            {
                // Incremented before the call, so the first request asks for page 1.
                page++;

                JArray response = await ApiRequest.PropertiesRealtorList(User, isPickupsSelected,
                    RealtorPropertiesFilter, SearchText, page, 4, requestsPerPage);

                if (list != PropertiesList)
                    return;

                if (response != null)
                {
                    var properties = new List<JObject>();

                    foreach (JObject item in response.Cast<JObject>())
                    {
                        // Any row carrying total_imoveis updates Total; only rows that have an id
                        // are turned into list items.
                        if (item.ContainsKey("total_imoveis"))
                        {
                            Total = (int)item["total_imoveis"];
                        }

                        if (item.ContainsKey("id"))
                        {
                            // id_c_ is true when id_c and id differ as strings.
                            item["id_c_"] = item["id_c"].ToString() != item["id"].ToString();
                            item["tipo"] = item["tipo_mae"]?.ToString() + " " + item["tipo_imovel"]?.ToString();
                            item["endereco_completo"] = JObjectHelper.FullAddress(
                                                                item["endereco"],
                                                                item["numero"],
                                                                item["complemento"],
                                                                item["unidade"],
                                                                item["bairro_nome"],
                                                                item["cidade"],
                                                                item["estado"]
                                                            );

                            // Later lines win, so the area shown follows a_util, then a_terreno,
                            // then a_construida, then a_total; the original area stays only when
                            // none is visible.
                            item["area"] = JObjectHelper.GetVisibility(item["a_total"]) ? item["a_total"] : item["area"];
                            item["area"] = JObjectHelper.GetVisibility(item["a_construida"]) ? item["a_construida"] : item["area"];
                            item["area"] = JObjectHelper.GetVisibility(item["a_terreno"]) ? item["a_terreno"] : item["area"];
                            item["area"] = JObjectHelper.GetVisibility(item["a_util"]) ? item["a_util"] : item["area"];

                            // The label follows the same precedence as area, so it names whichever
                            // field ended up in area; it is empty when none is visible.
                            item["tipo_area"] = JObjectHelper.GetVisibility(item["a_total"]) ? "(total)" : ""; ;
                            item["tipo_area"] = JObjectHelper.GetVisibility(item["a_construida"]) ? "(construída)" : item["tipo_area"];
                            item["tipo_area"] = JObjectHelper.GetVisibility(item["a_terreno"]) ? "(terreno)" : item["tipo_area"];
                            item["tipo_area"] = JObjectHelper.GetVisibility(item["a_util"]) ? "(útil)" : item["tipo_area"];

                            // Each flag gets a boolean twin with a trailing underscore. flags_ ORs
                            // all eleven so the view can show the flag row when any one is set.
                            item["destaque_"] = JObjectHelper.GetVisibilityFilterZero(item["destaque"]);
                            item["destaque_super_"] = JObjectHelper.GetVisibilityFilterZero(item["destaque_super"]);
                            item["destaque_venda_"] = JObjectHelper.GetVisibilityFilterZero(item["destaque_venda"]);
                            item["destaque_venda_super_"] = JObjectHelper.GetVisibilityFilterZero(item["destaque_venda_super"]);
                            item["exclusividade_locacao_"] = JObjectHelper.GetVisibilityFilterZero(item["exclusividade_locacao"]);
                            item["exclusividade_vendas_"] = JObjectHelper.GetVisibilityFilterZero(item["exclusividade_vendas"]);
                            item["flag_permuta_"] = JObjectHelper.GetVisibilityFilterZero(item["flag_permuta"]);
                            item["flag_fianca_gratis_"] = JObjectHelper.GetVisibilityFilterZero(item["flag_fianca_gratis"]);
                            item["aceita_financiamento_"] = JObjectHelper.GetVisibilityFilterZero(item["aceita_financiamento"]);
                            item["esta_financiado_"] = JObjectHelper.GetVisibilityFilterZero(item["esta_financiado"]);
                            item["flag_iptu_gratis_"] = JObjectHelper.GetVisibilityFilterZero(item["flag_iptu_gratis"]);
                            item["flags_"] = (bool)item["destaque_"] ||
                                             (bool)item["destaque_super_"] ||
                                             (bool)item["destaque_venda_"] ||
                                             (bool)item["destaque_venda_super_"] ||
                                             (bool)item["exclusividade_locacao_"] ||
                                             (bool)item["exclusividade_vendas_"] ||
                                             (bool)item["flag_permuta_"] ||
                                             (bool)item["flag_fianca_gratis_"] ||
                                             (bool)item["aceita_financiamento_"] ||
                                             (bool)item["esta_financiado_"] ||
                                             (bool)item["flag_iptu_gratis_"];

                            item["bloquear_"] = item["bloquear"].ToString() == "sim";
                            // Visibility is taken from the raw values before the next lines
                            // overwrite those same keys with formatted text.
                            item["aluguel_"] = JObjectHelper.GetVisibilityFilterZero(item["valor_aluguel"]);
                            item["venda_"] = JObjectHelper.GetVisibilityFilterZero(item["valor"]);
                            item["empreendimento_"] = JObjectHelper.GetVisibilityFilterZero(item["empree_valor_empreendimento"]);

                            item["valor_aluguel"] = JObjectHelper.DecimalFormat(item["valor_aluguel"]);
                            item["valor"] = JObjectHelper.DecimalFormat(item["valor"]);
                            item["empree_valor_empreendimento"] = JObjectHelper.DecimalFormat(item["empree_valor_empreendimento"]);

                            item["dormitorios_"] = JObjectHelper.GetVisibilityFilterZero(item["dormitorios"]);
                            item["suites_"] = JObjectHelper.GetVisibilityFilterZero(item["suites"]);
                            item["banheiros_"] = JObjectHelper.GetVisibilityFilterZero(item["banheiros"]);
                            item["garagem_"] = JObjectHelper.GetVisibilityFilterZero(item["garagem"]);
                            item["nome_edificio_"] = JObjectHelper.GetVisibility(item["nome_edificio"]);

                            // Matching by id as strings keeps rows marked as selected across new
                            // pages and reloads.
                            item["selected"] = false;
                            foreach (var p in SelectedPropertiesList)
                            {
                                if (p["id"].ToString() == item["id"].ToString())
                                {
                                    item["selected"] = true;
                                }
                            }

                            // foto_thumb is a comma-separated list. Each entry becomes an object
                            // carrying the owning property's id, which SelectImage later uses to
                            // find the row. When the key is absent, thumbs_ is not set at all.
                            if (item.ContainsKey("foto_thumb"))
                            {
                                string thumbs = (string)item["foto_thumb"];
                                if (!string.IsNullOrWhiteSpace(thumbs))
                                {
                                    item["thumbs_"] = true;
                                    var th = thumbs.Split(',');
                                    JArray thList = new JArray();
                                    foreach (var s in th)
                                    {
                                        thList.Add(new JObject
                                        {
                                            { "id", default(Guid) },
                                            { "id_imovel", item["id"] },
                                            { "image", s }
                                        });
                                    }
                                    item["thumbs"] = thList;
                                }
                                else
                                {
                                    item["thumbs_"] = false;
                                }
                            }
                            properties.Add(item);
                        }
                    }

                    // The whole page is added in one batch rather than row by row.
                    PropertiesList.AddRange(properties);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                // If a reset replaced the list meanwhile, page belongs to the new load and is left
                // alone. Otherwise it is rolled back so the next call retries the same page.
                if (list != PropertiesList)
                    return;
                page--;
            }

            IsBusy = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// A new collection makes any in-flight response stale, and page 0 lets Init pass its
        /// guard.
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            PropertiesList = new RangeObservableCollection<JObject>();
            page = 0;
            Init();
        }

        /// <summary>
        /// Finds the row that owns the tapped thumbnail by id_imovel and opens its details page.
        /// </summary>
        private async void SelectImage(JObject image)
        {

            await RunNavTaskAsync(async () =>
            {
                navigating = true;
                foreach (var property in PropertiesList)
                {
                    if (property["id"].ToString() == image["id_imovel"].ToString())
                    {
                        WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                        // The registration is removed first because the messenger rejects a second
                        // registration of the same type for one recipient. The handler only adds
                        // the property when it is still unselected, so the details page can never
                        // unselect it. It then unregisters, so each opening handles at most one
                        // reply.
                        WeakReferenceMessenger.Default.Register<SelectPropertyDetailsMessage>(this, (recipient, message) =>
                        {
                            if (!(bool)message.Value["selected"])
                            {
                                SelectProperty(message.Value);
                            }
                            WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                        });
                        await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(property, true));
                        break;
                    }
                }
                navigating = false;
            });
        }

        /// <summary>
        /// Runs when SelectedProperty becomes non-null; the reply handling is the same as in
        /// SelectImage.
        /// </summary>
        private async void OpenProperty()
        {
            await RunNavTaskAsync(async () =>
            {
                navigating = true;
                WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                WeakReferenceMessenger.Default.Register<SelectPropertyDetailsMessage>(this, (recipient, message) =>
                {
                    if (!(bool)message.Value["selected"])
                    {
                        SelectProperty(message.Value);
                    }
                    WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                });
                await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(SelectedProperty, true));
                // Clearing the selection lets the same row be tapped again; the change handler
                // ignores null, so this does not reopen the page.
                SelectedProperty = null;
                navigating = false;
            });
        }

        private async void Sort()
        {
            await RunNavTaskAsync(async () =>
            {
                navigating = true;
                // The dialog's choice comes back through the PopupResultId and PopupSender query
                // properties and is handled in OnPopupSenderChanged.
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions(
                        (int)DialogListParam.PropertiesOrder,
                        IdSort
                    ));
                navigating = false;
            });
        }

        private async void Filter()
        {
            await RunNavTaskAsync(async () =>
            {
                navigating = true;
                WeakReferenceMessenger.Default.Unregister<SelectPropertiesFilterMessage>(this);
                // The filter page replies with a new filter, and the list reloads from page 0 with
                // it.
                WeakReferenceMessenger.Default.Register<SelectPropertiesFilterMessage>(this, (recipient, message) =>
                {
                    RealtorPropertiesFilter = message.Value;

                    PropertiesList = new RangeObservableCollection<JObject>();
                    page = 0;
                    Init();
                    WeakReferenceMessenger.Default.Unregister<SelectPropertiesFilterMessage>(this);
                });
                await Shell.Current.Navigation.PushModalAsync(new FilterPage(PropertiesFilterTypeEnum.Realtor, RealtorPropertiesFilter));
                navigating = false;
            });
        }

        /// <summary>
        /// Ignored while a page is loading. Otherwise it flips the pickups mode and reloads from
        /// page 0.
        /// </summary>
        private void Pickups()
        {
            if (IsBusy)
            {
                return;
            }

            IsPickupsSelected = !IsPickupsSelected;
            PropertiesList = new RangeObservableCollection<JObject>();
            page = 0;
            Init();
        }

        [RelayCommand]
        private void SelectProperty(JObject property)
        {
            changed = true;
            int index = PropertiesList.IndexOf(property);
            if ((bool)property["selected"])
            {
                property["selected"] = false;
                PropertiesList[index] = (JObject)property.DeepClone();
                SelectedPropertiesList.Remove(SelectedPropertiesList.Where(p => p["id"].ToString() == property["id"].ToString()).FirstOrDefault());
            }
            else
            {
                property["selected"] = true;
                PropertiesList[index] = (JObject)property.DeepClone();
                SelectedPropertiesList.Add(property);
            }
            property = null;
        }

        [RelayCommand]
        private async Task SaveProperties()
        {
            navigating = true;
            WeakReferenceMessenger.Default.Send(new SelectPropertiesMessage(SelectedPropertiesList.ToList()));
            await Shell.Current.Navigation.PopAsync();
            navigating = false;
        }

        /// <summary>
        /// Handles shell navigation this view model did not start. With unsaved toggles it asks
        /// whether to send the selection. It then unsubscribes so the prompt appears once, and on
        /// iOS it also pops the page itself.
        /// </summary>
        private async void Current_Navigating(object sender, ShellNavigatingEventArgs e)
        {
            if (!navigating && changed)
            {
                if (await Shell.Current.DisplayAlert("Salvar?", "Deseja salvar a seleção ou cancelar?", "Salvar", "Cancelar"))
                {
                    WeakReferenceMessenger.Default.Send(new SelectPropertiesMessage(SelectedPropertiesList.ToList()));
                }
                Shell.Current.Navigating -= Current_Navigating;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await Shell.Current.Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Unsubscribes first so the pop below cannot also raise Current_Navigating's prompt. Both
        /// branches pop; only the prompt depends on changed.
        /// </summary>
        private async void ConfirmBack()
        {
            Shell.Current.Navigating -= Current_Navigating;
            if (changed)
            {
                if (await Shell.Current.DisplayAlert("Salvar?", "Deseja salvar a seleção ou cancelar?", "Salvar", "Cancelar"))
                {
                    WeakReferenceMessenger.Default.Send(new SelectPropertiesMessage(SelectedPropertiesList.ToList()));
                }
                await Shell.Current.Navigation.PopAsync();
            }
            else
            {
                await Shell.Current.Navigation.PopAsync();
            }
        }

        partial void OnSelectedPropertyChanged(JObject value)
        {
            if (value != null)
                OpenProperty();
        }

        /// <summary>
        /// Clearing the search text reloads the unfiltered list; non-empty text waits for
        /// SearchCommand.
        /// </summary>
        partial void OnSearchTextChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Only PropertiesOrder has an action: it stores the chosen sort in the filter, saves the
        /// filter to the session, and reloads from page 0. Resetting PopupSender to empty lets the
        /// same sender trigger again; that empty value re-enters here and is skipped by the guard.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Enum.TryParse(value, out DialogListParam popupSender);
                switch (popupSender)
                {
                    case DialogListParam.PropertiesOrder:
                        RealtorPropertiesFilter.IdSort = IdSort;
                        SessionService.SetPropertiesFilter(RealtorPropertiesFilter, PropertiesFilterTypeEnum.Realtor);
                        PropertiesList = new RangeObservableCollection<JObject>();
                        page = 0;
                        Init();
                        break;
                }
                PopupSender = string.Empty;
            }
        }
    }
}
