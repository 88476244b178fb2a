/*
 * Edits a properties search filter on a copy of the caller's one. The constructor shows that copy
 * on the form, and Init fills its empty condominium, type and neighbourhood lists from the
 * session. A ListOptionsPage opened from here answers through a ListOptionFilterMessage, which
 * editingList routes into the matching list. Chips for every chosen option can be removed, which
 * prunes the lists. Applying validates the text fields, writes them back into Filter, saves the
 * filter and three of its lists for the filter type, stops listening and sends the matching
 * message before closing the modal.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Filter;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Filter
{
    /// <summary>
    /// The properties search filter: rent or buy, value and area ranges, rooms, garage,
    /// furnished, exchange, and chosen condominiums, types, neighbourhoods and cities. Applying it
    /// saves it for its filter type and announces it to the list that opened the page.
    /// </summary>
    public partial class FilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Keys the session storage in both Init and ApplyFilter, and decides which message
        /// ApplyFilter sends.
        /// </summary>
        readonly PropertiesFilterTypeEnum propertiesFilterType;

        /// <summary>
        /// The filter being edited: a copy, so closing the page leaves the caller's one as it was.
        /// </summary>
        public PropertiesFilter Filter { get; private set; }

        /// <summary>
        /// Which list the open ListOptionsPage is choosing, for the answer it sends back.
        /// </summary>
        ListOptionsEnum editingList;

        [ObservableProperty]
        bool showCustomTab;

        /// <summary>
        /// Tab Id 0 means rent and any other Id means sale. Show and OnSelectedTabItemChanged both
        /// rely on this mapping.
        /// </summary>
        public List<TabItem> TabItems { get; } = TabItem.GetTenantSell(true, true);

        [ObservableProperty]
        TabItem selectedTabItem;

        /// <summary>
        /// Value bounds are edited as text. An empty minimum reads as 0 and an empty maximum as the
        /// rent or sale ceiling.
        /// </summary>
        [ObservableProperty]
        string minValueText;

        [ObservableProperty]
        string maxValueText;

        [ObservableProperty]
        bool includeCondominiumValue;

        /// <summary>
        /// Index 0 of each list is the fallback whenever a filter has no matching Id or a picker is
        /// left empty.
        /// </summary>
        public List<PropertiesFilterOptions> DormsOptions { get; } = PropertiesFilterOptions.GetQuantityList();
        public List<PropertiesFilterOptions> GarageOptions { get; } = PropertiesFilterOptions.GetQuantityList();
        public List<PropertiesFilterOptions> FurnitureOptions { get; } = PropertiesFilterOptions.GetYesNoList();
        public List<PropertiesFilterOptions> ExchangeOptions { get; } = PropertiesFilterOptions.GetYesNoList();

        // Only the realtor's property list sends the exchange flag; the home search has none.
        public bool ShowExchange => propertiesFilterType == PropertiesFilterTypeEnum.Realtor;

        [ObservableProperty]
        PropertiesFilterOptions dorms;

        [ObservableProperty]
        PropertiesFilterOptions garage;

        [ObservableProperty]
        PropertiesFilterOptions furniture;

        [ObservableProperty]
        PropertiesFilterOptions exchange;

        /// <summary>
        /// Area bounds are edited as text. An empty minimum reads as 0, and an empty maximum as
        /// MaxAreaConst, or MaxLandAreaConst for land.
        /// </summary>
        [ObservableProperty]
        string minUsefulAreaText;

        [ObservableProperty]
        string maxUsefulAreaText;

        [ObservableProperty]
        string minBuildingAreaText;

        [ObservableProperty]
        string maxBuildingAreaText;

        [ObservableProperty]
        string minLandAreaText;

        [ObservableProperty]
        string maxLandAreaText;

        /// <summary>
        /// One-line summaries of each chosen list, rebuilt by ShowListOptions whenever the lists
        /// change.
        /// </summary>
        [ObservableProperty]
        string condominiumText;

        [ObservableProperty]
        string typeText;

        [ObservableProperty]
        string neighbourhoodText;

        [ObservableProperty]
        string cityText;

        /// <summary>
        /// Every chosen condominium, type, neighbourhood and city, shown as removable chips.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<ListOption> selectedOptions = new ObservableCollection<ListOption>();

        /// <summary>
        /// Recomputed together with SelectedOptions, so the chip row hides once the last chip is
        /// removed.
        /// </summary>
        [ObservableProperty]
        bool hasSelectedOptions;

        public Command CondominiumCommand { get; }
        public Command TypeCommand { get; }
        public Command NeighbourhoodCommand { get; }
        public Command CityCommand { get; }
        public Command<ListOption> RemoveOptionCommand { get; }
        public Command LoadListOptionsCommand { get; }
        public Command ClearCommand { get; }
        public Command ApplyFilterCommand { get; }

        public FilterViewModel(PropertiesFilterTypeEnum propertiesFilterType, PropertiesFilter propertiesFilter, bool showCustomTab)
        {
            this.propertiesFilterType = propertiesFilterType;
            ShowCustomTab = showCustomTab;

            CondominiumCommand = new Command(() => OpenListOptions(ListOptionsEnum.Condominium));
            TypeCommand = new Command(() => OpenListOptions(ListOptionsEnum.Type));
            NeighbourhoodCommand = new Command(() => OpenListOptions(ListOptionsEnum.Neighbourhood));
            CityCommand = new Command(() => OpenListOptions(ListOptionsEnum.City));
            RemoveOptionCommand = new Command<ListOption>(RemoveOption);
            LoadListOptionsCommand = new Command(LoadListOptions);
            ClearCommand = new Command(Clear);
            ApplyFilterCommand = new Command(ApplyFilter);

            Show(Copy(propertiesFilter ?? new PropertiesFilter()));

            // The answer carries no list kind, so it replaces whichever list OpenListOptions
            // recorded in editingList. A null list clears that choice. The registration stays in
            // place until ApplyFilter unregisters it.
            WeakReferenceMessenger.Default.Register<ListOptionFilterMessage>(this, (recipient, message) =>
            {
                var list = message.Value ?? new List<ListOption>();
                switch (editingList)
                {
                    case ListOptionsEnum.Condominium:
                        Filter.CondominiumList = list;
                        break;
                    case ListOptionsEnum.Type:
                        Filter.TypeList = list;
                        break;
                    case ListOptionsEnum.Neighbourhood:
                        Filter.NeighbourhoodList = list;
                        break;
                    case ListOptionsEnum.City:
                        Filter.CityList = list;
                        break;
                }
                ShowListOptions();
            });
        }

        /// <summary>
        /// The saved filter keeps only its flags; the chosen condominiums, types and
        /// neighbourhoods are saved apart and come back here when the filter has none.
        /// </summary>
        public override async void Init()
        {
            // Session lists fill only empty lists, so choices already carried in the caller's
            // filter win. Cities are not restored; only the three lists that ApplyFilter saves
            // come back.
            if (Filter.CondominiumList.Count == 0)
                Filter.CondominiumList = await SessionService.GetListOptionFilter(ListOptionsEnum.Condominium, propertiesFilterType) ?? new List<ListOption>();
            if (Filter.TypeList.Count == 0)
                Filter.TypeList = await SessionService.GetListOptionFilter(ListOptionsEnum.Type, propertiesFilterType) ?? new List<ListOption>();
            if (Filter.NeighbourhoodList.Count == 0)
                Filter.NeighbourhoodList = await SessionService.GetListOptionFilter(ListOptionsEnum.Neighbourhood, propertiesFilterType) ?? new List<ListOption>();
            ShowListOptions();
        }

        /// <summary>
        /// Copies every field, and builds new lists for the four option lists, turning null ones
        /// into empty lists. Adding or replacing options here therefore never changes the caller's
        /// lists.
        /// </summary>
        static PropertiesFilter Copy(PropertiesFilter source)
        {
            return new PropertiesFilter
            {
                Rent = source.Rent,
                IncludeCondominiumValue = source.IncludeCondominiumValue,
                IdSort = source.IdSort,
                MinValue = source.MinValue,
                MaxValue = source.MaxValue,
                CondominiumList = new List<ListOption>(source.CondominiumList ?? new List<ListOption>()),
                TypeList = new List<ListOption>(source.TypeList ?? new List<ListOption>()),
                NeighbourhoodList = new List<ListOption>(source.NeighbourhoodList ?? new List<ListOption>()),
                CityList = new List<ListOption>(source.CityList ?? new List<ListOption>()),
                Exchange = source.Exchange,
                Furniture = source.Furniture,
                Dorms = source.Dorms,
                Garage = source.Garage,
                MinUsefulArea = source.MinUsefulArea,
                MaxUsefulArea = source.MaxUsefulArea,
                MinBuildingArea = source.MinBuildingArea,
                MaxBuildingArea = source.MaxBuildingArea,
                MinLandArea = source.MinLandArea,
                MaxLandArea = source.MaxLandArea
            };
        }

        /// <summary>
        /// Puts a filter on the form; values at their limits show as empty fields.
        /// </summary>
        void Show(PropertiesFilter filter)
        {
            // Filter is assigned before the tab is set, so the tab change handler finds Rent
            // already matching and leaves MaxValue alone.
            Filter = filter;
            SelectedTabItem = TabItems.First(t => t.Id == (filter.Rent ? 0 : 1));
            ShowValues();
            IncludeCondominiumValue = filter.IncludeCondominiumValue;
            // Each picker gets its own list's instance with the same Id. An unknown or null choice
            // falls back to index 0.
            Dorms = DormsOptions.FirstOrDefault(o => o.Id == filter.Dorms?.Id) ?? DormsOptions[0];
            Garage = GarageOptions.FirstOrDefault(o => o.Id == filter.Garage?.Id) ?? GarageOptions[0];
            Furniture = FurnitureOptions.FirstOrDefault(o => o.Id == filter.Furniture?.Id) ?? FurnitureOptions[0];
            Exchange = ExchangeOptions.FirstOrDefault(o => o.Id == filter.Exchange?.Id) ?? ExchangeOptions[0];
            // A bound equal to its limit shows as an empty field. For example, a minimum of 0
            // shows as empty, while 40 shows as 40.
            MinUsefulAreaText = AreaText(filter.MinUsefulArea, 0);
            MaxUsefulAreaText = AreaText(filter.MaxUsefulArea, PropertiesFilter.MaxAreaConst);
            MinBuildingAreaText = AreaText(filter.MinBuildingArea, 0);
            MaxBuildingAreaText = AreaText(filter.MaxBuildingArea, PropertiesFilter.MaxAreaConst);
            MinLandAreaText = AreaText(filter.MinLandArea, 0);
            MaxLandAreaText = AreaText(filter.MaxLandArea, PropertiesFilter.MaxLandAreaConst);
            ShowListOptions();
        }

        void ShowValues()
        {
            // The same rule applies to value: a minimum of 0, or a maximum at or above the current
            // ceiling, leaves the field empty. The 0 format drops the decimals by rounding, so
            // 1500.75 shows as 1501.
            MinValueText = Filter.MinValue > 0 ? Filter.MinValue.ToString("0") : "";
            MaxValueText = Filter.MaxValue < MaxValueLimit ? Filter.MaxValue.ToString("0") : "";
        }

        /// <summary>
        /// The ceiling depends on Rent, so it must be read after any tab change has updated Rent.
        /// </summary>
        decimal MaxValueLimit => Filter.Rent ? PropertiesFilter.MaxValueRentConst : PropertiesFilter.MaxValueConst;

        static string AreaText(int value, int limit) => value != limit ? value.ToString() : "";

        /// <summary>
        /// The guard skips a null tab and any change made before a filter is in place. After that,
        /// only a real switch between rent and sale touches Filter.
        /// </summary>
        partial void OnSelectedTabItemChanged(TabItem value)
        {
            if (value is null || Filter is null)
                return;

            var rent = value.Id == 0;
            if (rent != Filter.Rent)
            {
                Filter.Rent = rent;
                // The value ceiling differs for rent and sale, so the maximum starts over.
                Filter.UpdateMaxValue();
                ShowValues();
            }
        }

        /// <summary>
        /// Rebuilds the summaries and the chips from the four lists, in condominium, type,
        /// neighbourhood, city order. A new collection replaces the old one rather than being
        /// edited.
        /// </summary>
        void ShowListOptions()
        {
            CondominiumText = Summary(Filter.CondominiumList, "Todos os condomínios");
            TypeText = Summary(Filter.TypeList, "Todos os tipos");
            NeighbourhoodText = Summary(Filter.NeighbourhoodList, "Todos os bairros");
            CityText = Summary(Filter.CityList, "Todas as cidades");

            SelectedOptions = new ObservableCollection<ListOption>(
                Filter.CondominiumList.Concat(Filter.TypeList).Concat(Filter.NeighbourhoodList).Concat(Filter.CityList));
            HasSelectedOptions = SelectedOptions.Count > 0;
        }

        /// <summary>
        /// For example, an empty or null list gives the none text, a one-item list gives that
        /// item's Text, and four items give "4 selecionados".
        /// </summary>
        static string Summary(List<ListOption> list, string none)
        {
            if (list == null || list.Count == 0)
                return none;
            if (list.Count == 1)
                return list[0].Text;
            return $"{list.Count} selecionados";
        }

        async void OpenListOptions(ListOptionsEnum listOptionsEnum)
        {
            await RunNavTaskAsync(async () =>
            {
                // Recorded before the page is pushed, so the message handler knows which list the
                // answer replaces.
                editingList = listOptionsEnum;
                List<ListOption> current = listOptionsEnum switch
                {
                    ListOptionsEnum.Condominium => Filter.CondominiumList,
                    ListOptionsEnum.Type => Filter.TypeList,
                    ListOptionsEnum.Neighbourhood => Filter.NeighbourhoodList,
                    _ => Filter.CityList
                };
                // The current list goes in as the starting ticks. The answer comes back later
                // through the messenger, not from this await.
                await Shell.Current.Navigation.PushModalAsync(new ListOptionsPage(listOptionsEnum, propertiesFilterType, current, Filter.Rent));
            });
        }

        void RemoveOption(ListOption option)
        {
            if (option == null)
                return;
            // The chip is removed first, and the four filter lists are then cut down to what
            // remains in SelectedOptions.
            SelectedOptions.Remove(option);
            LoadListOptions();
        }

        /// <summary>
        /// Keeps in the filter only the chosen options still shown as chips, after one is removed.
        /// </summary>
        void LoadListOptions()
        {
            // Each list keeps its order and keeps only the items that SelectedOptions still
            // contains, using ListOption's own equality.
            Filter.CondominiumList = Filter.CondominiumList.Where(SelectedOptions.Contains).ToList();
            Filter.TypeList = Filter.TypeList.Where(SelectedOptions.Contains).ToList();
            Filter.NeighbourhoodList = Filter.NeighbourhoodList.Where(SelectedOptions.Contains).ToList();
            Filter.CityList = Filter.CityList.Where(SelectedOptions.Contains).ToList();
            ShowListOptions();
        }

        void Clear()
        {
            // Resets every other field, but keeps Rent and IdSort. MaxValue is set to the current
            // ceiling, so its field shows empty. The chosen lists start empty.
            Show(new PropertiesFilter { Rent = Filter.Rent, IdSort = Filter.IdSort, MaxValue = MaxValueLimit });
        }

        static decimal ParseNumber(string text, decimal empty)
        {
            // Keeps digits only, so "R$ 1.500" becomes 1500 and "-20" becomes 20. Text with no
            // digits, or a digit run too long for a decimal, gives the fallback.
            var digits = new string((text ?? "").Where(char.IsDigit).ToArray());
            return digits.Length == 0 || !decimal.TryParse(digits, out var value) ? empty : value;
        }

        /// <summary>
        /// The first problem on the form, or null when the filter can be applied.
        /// </summary>
        public string Validate()
        {
            // Empty fields compare as 0 against the ceiling, so a blank side never fails. The
            // checks run in order, and only the first problem is returned.
            if (ParseNumber(MinValueText, 0) > ParseNumber(MaxValueText, MaxValueLimit))
                return "O valor mínimo é maior que o máximo.";
            if (ParseNumber(MinUsefulAreaText, 0) > ParseNumber(MaxUsefulAreaText, PropertiesFilter.MaxAreaConst)
                || ParseNumber(MinBuildingAreaText, 0) > ParseNumber(MaxBuildingAreaText, PropertiesFilter.MaxAreaConst)
                || ParseNumber(MinLandAreaText, 0) > ParseNumber(MaxLandAreaText, PropertiesFilter.MaxLandAreaConst))
                return "A área mínima é maior que a máxima.";
            return null;
        }

        /// <summary>
        /// Writes the form into the filter, as ApplyFilter does before saving it.
        /// </summary>
        public PropertiesFilter ReadForm()
        {
            // Parses with the same fallbacks that Validate used, and casts the areas to int.
            Filter.MinValue = ParseNumber(MinValueText, 0);
            Filter.MaxValue = ParseNumber(MaxValueText, MaxValueLimit);
            Filter.IncludeCondominiumValue = IncludeCondominiumValue;
            // A picker left empty writes index 0, never null.
            Filter.Dorms = Dorms ?? DormsOptions[0];
            Filter.Garage = Garage ?? GarageOptions[0];
            Filter.Furniture = Furniture ?? FurnitureOptions[0];
            Filter.Exchange = Exchange ?? ExchangeOptions[0];
            Filter.MinUsefulArea = (int)ParseNumber(MinUsefulAreaText, 0);
            Filter.MaxUsefulArea = (int)ParseNumber(MaxUsefulAreaText, PropertiesFilter.MaxAreaConst);
            Filter.MinBuildingArea = (int)ParseNumber(MinBuildingAreaText, 0);
            Filter.MaxBuildingArea = (int)ParseNumber(MaxBuildingAreaText, PropertiesFilter.MaxAreaConst);
            Filter.MinLandArea = (int)ParseNumber(MinLandAreaText, 0);
            Filter.MaxLandArea = (int)ParseNumber(MaxLandAreaText, PropertiesFilter.MaxLandAreaConst);
            return Filter;
        }

        async void ApplyFilter()
        {
            // Validation runs before ReadForm, so an invalid form leaves Filter unchanged and the
            // page stays open.
            var problem = Validate();
            if (problem != null)
            {
                await Shell.Current.DisplayAlert("Atenção", problem, "OK");
                return;
            }

            var filter = ReadForm();

            // The filter and three of its lists are saved under this filter type. Init reads those
            // lists back the next time the page opens for the same type.
            SessionService.SetPropertiesFilter(filter, propertiesFilterType);
            SessionService.SetListOptionFilter(filter.CondominiumList, ListOptionsEnum.Condominium, propertiesFilterType);
            SessionService.SetListOptionFilter(filter.TypeList, ListOptionsEnum.Type, propertiesFilterType);
            SessionService.SetListOptionFilter(filter.NeighbourhoodList, ListOptionsEnum.Neighbourhood, propertiesFilterType);

            // Unregistering here ends the list answers for this view model before the filter is
            // announced and the page closes.
            WeakReferenceMessenger.Default.UnregisterAll(this);

            // The home search listens for the Home message; the agent's property list for the
            // Realtor one, and a property being picked for a service (opened with the Realtor
            // filter) for the Select one.
            switch (propertiesFilterType)
            {
                case PropertiesFilterTypeEnum.Home:
                    WeakReferenceMessenger.Default.Send(new HomePropertiesFilterMessage(filter));
                    break;
                case PropertiesFilterTypeEnum.Realtor:
                    WeakReferenceMessenger.Default.Send(new RealtorPropertiesFilterMessage(filter));
                    WeakReferenceMessenger.Default.Send(new SelectPropertiesFilterMessage(filter));
                    break;
                default:
                    WeakReferenceMessenger.Default.Send(new SelectPropertiesFilterMessage(filter));
                    break;
            }

            // Closes this modal page after the message is sent, so the listening list already
            // holds the new filter.
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
