/*
 * Runs the home property search. Init loads the saved home filter and the user's favourites, sets
 * Loaded, then Reload clears the results and LoadMore fetches pages of 25 rows, turning each row
 * into a card object with PrepareProperty. The rent field is shared by the tab, the filter, the
 * API request, the price PrepareProperty picks and the favourite lookup, so a tab change rewrites
 * the filter and reloads. Changed cards are replaced by deep clones so the list redraws. Filter
 * registers a one-shot message handler before opening the filter page, and the filter it receives
 * reselects the tab and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Filter;
using SysaVo.Views.NewBuildings;
using SysaVo.Views.Properties;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Home
{
    /// <summary>
    /// Property search: rent, buy or launches, free text, the saved home filter and paged
    /// results. The guest route "GuestHomePage?RentParam=true|false" picks the first tab.
    /// </summary>
    [QueryProperty(nameof(RentParam), "RentParam")]
    public partial class HomeViewModel : BaseViewModel
    {
        [ObservableProperty]
        private string searchText;
        [ObservableProperty]
        private List<TabItem> tabItems;
        [ObservableProperty]
        private TabItem selectedTabItem;
        [ObservableProperty]
        private int totalItems;
        [ObservableProperty]
        private RangeObservableCollection<JObject> properties = new RangeObservableCollection<JObject>();
        [ObservableProperty]
        private JObject selectedProperty;
        /// <summary>
        /// Starts true so the empty state stays hidden before the first page arrives.
        /// </summary>
        [ObservableProperty]
        private bool hasProperties = true;

        public Command SearchCommand { get; }
        public Command FilterCommand { get; }
        public Command LoadMoreCommand { get; }
        public Command<JObject> FavoriteCommand { get; }
        public Command<JObject> SelectImageCommand { get; }

        /// <summary>
        /// Null until Init finishes; OnSelectedTabItemChanged and Filter both check it.
        /// </summary>
        private PropertiesFilter filter;
        private List<Favorite> favorites = new List<Favorite>();
        /// <summary>
        /// True matches tab 0, which the constructor selects; it also picks the price field in
        /// PrepareProperty and must match a favourite's Rent.
        /// </summary>
        private bool rent = true;
        /// <summary>
        /// Incremented before each request, so the first request after Reload asks for page 1.
        /// </summary>
        private int page = 0;
        /// <summary>
        /// Once set, LoadMore does nothing until Reload clears it.
        /// </summary>
        private bool lastPage = false;
        private readonly int requestsPerPage = 25;

        /// <summary>
        /// "true" opens the rent tab, "false" the buy tab.
        /// </summary>
        string rentParam;
        // Shell hands the route's query on again when a page pushed over this one closes; only a
        // new value picks the tab.
        public string RentParam
        {
            set
            {
                if (value == this.rentParam)
                    return;
                this.rentParam = value;
                // Text that bool.TryParse rejects is still stored but leaves the tab as it is.
                if (bool.TryParse(value, out bool rentParam))
                {
                    // Setting the tab runs OnSelectedTabItemChanged, which updates rent and
                    // reloads once Loaded.
                    SelectedTabItem = TabItems[rentParam ? 0 : 1];
                }
            }
        }

        public HomeViewModel()
        {
            SearchCommand = new Command(Reload);
            FilterCommand = new Command(Filter);
            LoadMoreCommand = new Command(LoadMore);
            FavoriteCommand = new Command<JObject>(Favorite);
            SelectImageCommand = new Command<JObject>(SelectImage);

            // Ids 0 (rent), 1 (buy) and 2 (launches).
            TabItems = TabItem.GetServiceTypes();
            // Filter is still null and Loaded false here, so the change handler only records rent.
            SelectedTabItem = TabItems[0];
        }

        public override async void Init()
        {
            // The rent of the current tab overrides whatever the saved filter held.
            filter = await SessionService.GetPropertiesFilter(PropertiesFilterTypeEnum.Home) ?? new PropertiesFilter();
            filter.Rent = rent;
            await LoadFavorites();
            // Must come before Reload, because LoadMore returns at once while Loaded is false.
            Loaded = true;
            Reload();
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            if (!Loaded)
            {
                return;
            }

            // A favourite may have changed on the details or favourites page.
            await LoadFavorites();
            for (int i = 0; i < Properties.Count; i++)
            {
                var isFavorite = IsFavorite(Properties[i]);
                // The cast relies on PrepareProperty having stored a boolean in "favorito".
                if ((bool)Properties[i]["favorito"] != isFavorite)
                {
                    // Assigning a clone raises a replace in the collection, so the card rebinds;
                    // editing the object in place would not redraw it.
                    var property = (JObject)Properties[i].DeepClone();
                    property["favorito"] = isFavorite;
                    Properties[i] = property;
                }
            }
        }

        partial void OnSelectedTabItemChanged(TabItem oldValue, TabItem newValue)
        {
            if (newValue == null)
            {
                return;
            }

            if (newValue.Id == 2)
            {
                // Launches have their own list; the search stays on the tab it had.
                OpenNewBuildings();
                // Reverting runs this handler again with oldValue; rent is unchanged there, so it
                // stops before reloading.
                SelectedTabItem = oldValue ?? TabItems[0];
                return;
            }

            var newRent = newValue.Id == 0;
            // Before Init the filter is null, so rent is still recorded even when it matches.
            if (newRent == rent && filter != null)
            {
                return;
            }

            rent = newRent;
            if (filter != null)
            {
                filter.Rent = rent;
                filter.UpdateMaxValue();
            }

            // Before Init the new rent is only stored, and Init's own Reload uses it.
            if (Loaded)
            {
                Reload();
            }
        }

        partial void OnSelectedPropertyChanged(JObject value)
        {
            // Clearing the selection after navigation lands here and must not navigate again.
            if (value != null)
            {
                PropertyDetails(value);
            }
        }

        public override void Reload()
        {
            // Resetting page and lastPage makes the LoadMore below ask for page 1 again.
            Properties = new RangeObservableCollection<JObject>();
            TotalItems = 0;
            page = 0;
            lastPage = false;
            LoadMore();
        }

        private async void LoadMore()
        {
            // Also blocks scroll-triggered loads before Init and after the last page.
            if (!Loaded || lastPage)
            {
                return;
            }

            await RunTaskAsync(async () =>
            {
                page++;
                // Sends the page number, filter, free text and rent, asking for requestsPerPage
                // rows.
                var list = await ApiRequest.ListSearchProperties(page, 0, 0, 0, 0, filter, SearchText, rent, 4, requestsPerPage);

                if (list != null)
                {
                    // One row carries the number of listings found, the others are listings.
                    var totalRow = list.FirstOrDefault(p => p.ContainsKey("total_imoveis"));
                    if (totalRow != null)
                    {
                        TotalItems = (int)totalRow["total_imoveis"];
                    }
                    // Rows without "id", such as the total row, are left out of the listing.
                    var properties = list.Where(p => p.ContainsKey("id")).ToList();
                    Properties.AddRange(properties.Select(PrepareProperty).ToList());

                    // A short page is the last one.
                    lastPage = properties.Count < requestsPerPage || (totalRow != null && Properties.Count >= TotalItems);
                    if (totalRow == null)
                    {
                        // Without a total row, the count shown is what has been loaded so far.
                        TotalItems = Properties.Count;
                    }
                }
                else
                {
                    // A failed request stops paging until the next Reload.
                    lastPage = true;
                }

                // Also runs after a failed first page, so the empty state shows.
                HasProperties = Properties.Count > 0;
            });
        }

        /// <summary>
        /// Adds the keys the listing card reads, the way FavoriteViewModel prepares its list.
        /// </summary>
        private JObject PrepareProperty(JObject prop)
        {
            prop["tipo"] = prop["tipo_mae"]?.ToString() + " " + prop["tipo_imovel"]?.ToString();

            decimal value;
            if (rent)
            {
                value = JObjectHelper.DecimalFormat(prop["valor_aluguel"]);
                // A price flagged "1" or of 10 or less becomes 0, and valor_total_ false then
                // tells the card to hide it; for example a rent of 8 is shown as no price.
                if ($"{prop["flag_valor_aluguel_nao_exibe_site"]}" == "1" || value <= 10)
                {
                    value = 0;
                }
            }
            else
            {
                value = JObjectHelper.DecimalFormat(prop["valor"]);
                if ($"{prop["flag_valor_nao_exibe_site"]}" == "1" || value <= 10)
                {
                    value = 0;
                }
            }
            prop["valor_total_"] = value > 0;
            prop["valor_total"] = value;
            prop["aluguel"] = rent;

            // The first visible of useful, land, built and total area.
            prop["area"] = JObjectHelper.GetVisibility(prop["a_total"]) ? prop["a_total"] : prop["area"];
            prop["area"] = JObjectHelper.GetVisibility(prop["a_construida"]) ? prop["a_construida"] : prop["area"];
            prop["area"] = JObjectHelper.GetVisibility(prop["a_terreno"]) ? prop["a_terreno"] : prop["area"];
            prop["area"] = JObjectHelper.GetVisibility(prop["a_util"]) ? prop["a_util"] : prop["area"];

            prop["tem_dormitorios"] = JObjectHelper.GetVisibilityFilterZero(prop["dormitorios"]);
            prop["tem_suite"] = JObjectHelper.GetVisibilityFilterZero(prop["suites"]);
            prop["tem_garagem"] = JObjectHelper.GetVisibilityFilterZero(prop["garagem"]);
            prop["tem_area"] = JObjectHelper.GetVisibilityFilterZero(prop["area"]);
            // True when any one of the four details is shown.
            prop["tem_detalhes"] = (bool)prop["tem_dormitorios"] || (bool)prop["tem_suite"] || (bool)prop["tem_garagem"] || (bool)prop["tem_area"];

            prop["thumbs_"] = false;
            var thumbs = $"{prop["foto_thumb"]}";
            if (!string.IsNullOrWhiteSpace(thumbs))
            {
                var thList = new JArray();
                // foto_thumb holds comma-separated image paths; each gets a fresh Guid as its id.
                foreach (var s in thumbs.Split(','))
                {
                    // id_imovel links each picture to its listing for SelectImage.
                    thList.Add(new JObject
                    {
                        ["id"] = Guid.NewGuid(),
                        ["id_imovel"] = prop["id"],
                        ["image"] = s.Trim()
                    });
                }
                prop["thumbs_"] = true;
                prop["thumbs"] = thList;
            }

            prop["favorito"] = IsFavorite(prop);
            return prop;
        }

        private async Task LoadFavorites()
        {
            // A guest gets an empty list, so every card shows as not favourite.
            favorites = User is null ? new List<Favorite>() : await SessionService.GetFavorites(User);
        }

        private bool IsFavorite(JObject prop)
        {
            // The ids are compared as text, and rent must also match, so a listing saved on the
            // rent tab is not marked on the buy tab.
            return favorites.Any(f => f.Id == $"{prop["id"]}" && f.Rent == rent);
        }

        private void Favorite(JObject property)
        {
            // Favourites belong to a user; guests don't see the button.
            if (User is null || property is null)
            {
                return;
            }

            var favorite = new Favorite
            {
                Id = $"{property["id"]}",
                UserId = $"{User["id"]}",
                Rent = rent
            };

            var updated = (JObject)property.DeepClone();
            if (IsFavorite(property))
            {
                // The local list and the session store are both updated, so IsFavorite and the
                // next ViewAppearing agree with the stored favourites.
                favorites.RemoveAll(f => f.Id == favorite.Id && f.Rent == favorite.Rent);
                SessionService.RemoveFavorite(favorite);
                updated["favorito"] = false;
            }
            else
            {
                favorites.Add(favorite);
                SessionService.SetFavorite(favorite);
                updated["favorito"] = true;
            }

            // A new object in the same place redraws the card.
            var index = Properties.IndexOf(property);
            // A card whose object was already replaced is not found, and the list is left as it
            // is.
            if (index >= 0)
            {
                Properties[index] = updated;
            }

            // Tells subscribers of this message that the stored favourites changed.
            MessagingCenter.Send<object>(this, "UpdateFavoriteList");
        }

        private void SelectImage(JObject image)
        {
            // Finds the listing through the id_imovel that PrepareProperty put on each thumbnail.
            var property = Properties.FirstOrDefault(p => $"{p["id"]}" == $"{image?["id_imovel"]}");
            if (property != null)
            {
                PropertyDetails(property);
            }
        }

        private async void PropertyDetails(JObject property)
        {
            await RunNavTaskAsync(async () =>
            {
                // The details page shows the rent or the sale price.
                property["rent"] = rent;
                await Shell.Current.Navigation.PushAsync(new PropertyDetailsPage(property));
                // Clearing the selection lets the same card be tapped again;
                // OnSelectedPropertyChanged ignores null.
                SelectedProperty = null;
            });
        }

        private async void OpenNewBuildings()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NewBuildingPage());
            });
        }

        private async void Filter()
        {
            if (filter == null)
            {
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                // One-shot: the filter page sends the applied filter and saves it in the session.
                WeakReferenceMessenger.Default.Unregister<HomePropertiesFilterMessage>(this);
                WeakReferenceMessenger.Default.Register<HomePropertiesFilterMessage>(this, (recipient, message) =>
                {
                    // Removing itself first means later messages are ignored until Filter runs
                    // again.
                    WeakReferenceMessenger.Default.Unregister<HomePropertiesFilterMessage>(this);
                    filter = message.Value ?? new PropertiesFilter();
                    rent = filter.Rent;
                    // The tab follows the filter's rent or buy choice; rent is already set, so
                    // this does not reload by itself.
                    SelectedTabItem = TabItems[rent ? 0 : 1];
                    Reload();
                });
                await Shell.Current.Navigation.PushModalAsync(new FilterPage(PropertiesFilterTypeEnum.Home, filter));
            });
        }
    }
}
