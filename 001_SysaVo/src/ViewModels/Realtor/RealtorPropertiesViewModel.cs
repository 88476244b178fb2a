/*
 * Pages the property list from the server 15 at a time and adds card fields to each item. Init
 * reads the filter from the session; FilterPage later replaces it through a
 * RealtorPropertiesFilterMessage. The sort comes back from the options dialog through the Shell
 * query properties and is saved into the session filter. Refresh, Restart, the pickups toggle and
 * an emptied search each clear the list, reset page to 0 and call Load, while LoadMoreCommand asks
 * for the next page. Load records the total the server reports and stops asking once page times 15
 * reaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Filter;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The agency's properties as the realtor sees them (or only the realtor's own pickups),
    /// searched, sorted and filtered; a card or one of its photos opens the property.
    /// </summary>
    [QueryProperty(nameof(IdSort), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class RealtorPropertiesViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until Init has read the session. While it is null, Load returns at once and the
        /// search and sort hooks skip their reload.
        /// </summary>
        private PropertiesFilter RealtorPropertiesFilter { get; set; }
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
        /// <summary>
        /// The default sort id until Init copies the saved one; the PopupResultId query property
        /// also writes it directly.
        /// </summary>
        [ObservableProperty]
        private int idSort = 3;
        [ObservableProperty]
        private string searchText;
        [ObservableProperty]
        private string popupSender = null;

        /// <summary>
        /// Number of the last page asked for; the server counts pages from 1.
        /// </summary>
        private int page = 0;
        private readonly int requestsPerPage = 15;

        public RealtorPropertiesViewModel()
        {
            LoadMoreCommand = new Command(Load);
            SelectImageCommand = new Command<JObject>(SelectImage);
            SortCommand = new Command(Sort);
            FilterCommand = new Command(Filter);
            PickupsCommand = new Command(Pickups);
            SearchCommand = new Command(Refresh);
            RefreshCommand = new Command(Refresh);
        }

        public override async void Init()
        {
            RealtorPropertiesFilter = await SessionService.GetPropertiesFilter(PropertiesFilterTypeEnum.Realtor) ?? new PropertiesFilter();
            // IdSort mirrors the filter's sort, so Sort opens the dialog on the saved choice.
            IdSort = RealtorPropertiesFilter.IdSort;
            Load();
        }

        private async void Load()
        {
            // Example: with Total 40 after pages 1 to 3 (45 rows asked for), 3*15 < 40 is false,
            // so no fourth request is made. With page 0 the check is skipped, so the first request
            // always goes out and can learn Total. IsBusy also drops repeated LoadMore calls while
            // one is running.
            if (RealtorPropertiesFilter == null || IsBusy || (page > 0 && !(page * requestsPerPage < Total)))
                return;

            // During a pull to refresh, IsBusy stays false so only the refresh indicator shows.
            IsBusy = !IsRefreshing;
            try
            {
                // The page number goes up before the request, so after a failed request the next
                // LoadMore asks for the following page.
                page++;
                JArray response = await ApiRequest.PropertiesRealtorList(User, IsPickupsSelected,
                    RealtorPropertiesFilter, SearchText, page, 4, requestsPerPage);

                if (response != null)
                {
                    var properties = new List<JObject>();
                    foreach (JObject item in response.Cast<JObject>())
                    {
                        // The response mixes a row carrying total_imoveis with property rows. Only
                        // rows with an id are listed, so a row with both keys would set Total and
                        // also be shown.
                        if (item.ContainsKey("total_imoveis"))
                            Total = (int)item["total_imoveis"];
                        if (item.ContainsKey("id"))
                            properties.Add(Decorate(item));
                    }
                    // Rows are added to the end, so the list grows page by page until a reset
                    // assigns a new collection.
                    PropertiesList.AddRange(properties);
                }
            }
            catch (Exception e)
            {
                // The error is reported and swallowed, and the flags below are still reset, so the
                // list does not stay busy.
                ErrorService.CrashesTrackError(e, nameof(RealtorPropertiesViewModel), nameof(Load), "");
            }

            IsBusy = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// Adds the keys the card shows: type, address, area, badges, values and rooms with their
        /// visibility flags, and the photo list.
        /// </summary>
        public static JObject Decorate(JObject item)
        {
            // Both ids are compared as text; id_c_ is true only when they differ.
            item["id_c_"] = $"{item["id_c"]}" != $"{item["id"]}";
            item["tipo"] = $"{item["tipo_mae"]} {item["tipo_imovel"]}";
            item["endereco_completo"] = JObjectHelper.FullAddress(item["endereco"] ?? "", item["numero"], item["complemento"],
                item["unidade"], item["bairro_nome"], item["cidade"], item["estado"]);

            // The most specific area wins: útil, then terreno, then construída, then total.
            item["tipo_area"] = "";
            // Later pairs overwrite earlier ones, so the last visible field wins. With a_total 300
            // and a_util 120 both visible, area becomes 120 with "(útil)". With none visible, area
            // keeps whatever the server sent and tipo_area stays empty.
            foreach (var (key, label) in new[] { ("a_total", "(total)"), ("a_construida", "(construída)"), ("a_terreno", "(terreno)"), ("a_util", "(útil)") })
            {
                if (item[key].GetVisibility())
                {
                    item["area"] = item[key];
                    item["tipo_area"] = label;
                }
            }

            bool flags = false;
            // flags_ ends true when at least one of these eleven badge fields passes
            // GetVisibilityFilterZero.
            foreach (var key in new[] { "destaque", "destaque_super", "destaque_venda", "destaque_venda_super", "exclusividade_locacao",
                "exclusividade_vendas", "flag_permuta", "flag_fianca_gratis", "aceita_financiamento", "esta_financiado", "flag_iptu_gratis" })
            {
                bool visible = JObjectHelper.GetVisibilityFilterZero(item[key]);
                item[key + "_"] = visible;
                flags |= visible;
            }
            item["flags_"] = flags;

            // The flags are computed from the raw values before DecimalFormat replaces them with
            // formatted text.
            item["aluguel_"] = JObjectHelper.GetVisibilityFilterZero(item["valor_aluguel"]);
            item["venda_"] = JObjectHelper.GetVisibilityFilterZero(item["valor"]);
            item["valor_aluguel"] = JObjectHelper.DecimalFormat(item["valor_aluguel"]);
            item["valor"] = JObjectHelper.DecimalFormat(item["valor"]);

            item["dormitorios_"] = JObjectHelper.GetVisibilityFilterZero(item["dormitorios"]);
            item["suites_"] = JObjectHelper.GetVisibilityFilterZero(item["suites"]);
            item["banheiros_"] = JObjectHelper.GetVisibilityFilterZero(item["banheiros"]);
            item["garagem_"] = JObjectHelper.GetVisibilityFilterZero(item["garagem"]);
            item["nome_edificio_"] = item["nome_edificio"].GetVisibility();

            // foto_thumb is a comma-separated list; each photo knows its property for the tap.
            var thumbs = new JArray();
            // Empty entries are dropped, so "a.jpg,,b.jpg" gives two photos and a missing
            // foto_thumb gives none, leaving thumbs_ false.
            foreach (var s in $"{item["foto_thumb"]}".Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                thumbs.Add(new JObject { { "id_imovel", item["id"] }, { "image", s.Trim() } });
            item["thumbs"] = thumbs;
            item["thumbs_"] = thumbs.Count > 0;
            return item;
        }

        /// <summary>
        /// Used by pull to refresh and SearchCommand. IsRefreshing makes Load keep IsBusy off, and
        /// a new collection replaces the old one.
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            PropertiesList = new RangeObservableCollection<JObject>();
            page = 0;
            Load();
        }

        /// <summary>
        /// Same reset as Refresh but without IsRefreshing, so Load shows the busy state; the
        /// filter, sort and pickups changes use it.
        /// </summary>
        private void Restart()
        {
            PropertiesList = new RangeObservableCollection<JObject>();
            page = 0;
            Load();
        }

        private void SelectImage(JObject image)
        {
            // Finds the card a tapped photo belongs to by comparing ids as text; a photo whose
            // property is no longer listed opens nothing.
            var property = PropertiesList.FirstOrDefault(p => $"{p["id"]}" == $"{image["id_imovel"]}");
            if (property != null)
                OpenProperty(property);
        }

        partial void OnSelectedPropertyChanged(JObject value)
        {
            // The null return also catches the change raised when the selection is cleared below.
            if (value == null)
                return;
            OpenProperty(value);
            // Clearing the selection lets the same card be opened again.
            SelectedProperty = null;
        }

        private async void OpenProperty(JObject property)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(property, false));
            });
        }

        private async void Sort()
        {
            await RunNavTaskAsync(async () =>
            {
                // The chosen order comes back through PopupResultId and PopupSender.
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.PropertiesOrder, IdSort));
            });
        }

        private async void Filter()
        {
            await RunNavTaskAsync(async () =>
            {
                // Unregistering first keeps a second tap from registering twice, which
                // WeakReferenceMessenger rejects with an exception. The handler unregisters
                // itself, so only one filter result is applied per opening.
                WeakReferenceMessenger.Default.Unregister<RealtorPropertiesFilterMessage>(this);
                WeakReferenceMessenger.Default.Register<RealtorPropertiesFilterMessage>(this, (recipient, message) =>
                {
                    WeakReferenceMessenger.Default.Unregister<RealtorPropertiesFilterMessage>(this);
                    // The filter from the message replaces the current one, and the list restarts
                    // from page 1.
                    RealtorPropertiesFilter = message.Value;
                    Restart();
                });
                await Shell.Current.Navigation.PushModalAsync(new FilterPage(PropertiesFilterTypeEnum.Realtor, RealtorPropertiesFilter));
            });
        }

        private void Pickups()
        {
            // Without this guard, Restart would empty the list while the running Load still adds
            // rows from the previous mode.
            if (IsBusy)
                return;
            IsPickupsSelected = !IsPickupsSelected;
            Restart();
        }

        partial void OnSearchTextChanged(string value)
        {
            // Clearing the text lists everything again; a text is applied by SearchCommand.
            if (string.IsNullOrEmpty(value) && RealtorPropertiesFilter != null)
                Refresh();
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            Enum.TryParse(value, out DialogListParam sender);
            if (sender == DialogListParam.PropertiesOrder && RealtorPropertiesFilter != null)
            {
                // IdSort holds the dialog's choice, written through PopupResultId. It is copied
                // into the filter and saved in the session so the next Init restores it.
                RealtorPropertiesFilter.IdSort = IdSort;
                SessionService.SetPropertiesFilter(RealtorPropertiesFilter, PropertiesFilterTypeEnum.Realtor);
                Restart();
            }
            // Clearing the sender lets the next result raise the change hook again, even when it
            // carries the same sender as before.
            PopupSender = string.Empty;
        }
    }
}
