/*
 * Shows the user's favorite properties, split by tab into rent and sale lists. ViewAppearing loads
 * the saved favorites from SessionService and selects the first tab, and the "UpdateFavoriteList"
 * message reloads them. Each tab change filters the favorites by their Rent flag, fetches the
 * matching properties from ApiRequest and enriches each JObject with display fields before adding
 * it to FavoritesList. The commands toggle a favorite in place or open a property's details page,
 * stamped with the current rent flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Home
{
    public partial class FavoriteViewModel : BaseViewModel
    {
        [ObservableProperty()] private bool hasFavorites = false;
        [ObservableProperty()] private JArray favoritesList;
        /// <summary>
        /// Every favorite saved for the user, across both tabs; it stays null until the first load,
        /// and ChangeList and the tab hook depend on that.
        /// </summary>
        private List<Favorite> favorites;
        /// <summary>
        /// The subset of favorites whose Rent flag matches the selected tab, rebuilt by ChangeList
        /// and read by LoadFavoriteList.
        /// </summary>
        private List<Favorite> userFavorites;
        [ObservableProperty()] private List<TabItem> _tabItems;
        [ObservableProperty()] private TabItem _selectedTabItem;
        [ObservableProperty()] private JObject _selectedProperty;
        /// <summary>
        /// True when the tab with Id 0 is selected; it decides which price fields are read and is
        /// copied into new favorites and into details navigation.
        /// </summary>
        private bool rent;

        public Command<JObject> SelectImageCommand { get; }
        public Command FavoriteCommand { get; }
        public Command<JObject> PropertyDetailsCommand { get; }

        public FavoriteViewModel()
        {
            TabItems = TabItem.GetTenantSell();
            SelectImageCommand = new Command<JObject>(SelectImage);
            FavoriteCommand = new Command<JObject>(Favorite);
            PropertyDetailsCommand = new Command<JObject>(PropertyDetails);

            // Reloads from the session and rebuilds the visible list, so changes made on other
            // pages appear here.
            MessagingCenter.Subscribe<object>(this, "UpdateFavoriteList", async (sender) =>
            {
                favorites = await SessionService.GetFavorites(User);
                ChangeList();
            });
        }
        public override async void ViewAppearing()
        {
            favorites = await SessionService.GetFavorites(User);

            // When this actually changes the tab, OnSelectedTabItemChanged runs and builds the
            // list from the favorites just loaded.
            SelectedTabItem = TabItems[0];

            // With nothing saved, the list is cleared directly, because ChangeList would only
            // produce an empty list.
            if (favorites == null || favorites?.Count == 0)
            {
                FavoritesList = new JArray();
                HasFavorites = false;
            }
        }
        partial void OnSelectedTabItemChanged(TabItem value)
        {
            // The tab can be set before the first session load finishes, and ChangeList would fail
            // on a null list.
            if (favorites != null)
            {
                ChangeList();
            }
        }
        partial void OnSelectedPropertyChanged(JObject value)
        {
            // PropertyDetails sets SelectedProperty back to null afterwards, and that null is
            // ignored here, so navigation does not repeat and the same card can be picked again.
            if (value != null)
            {
                PropertyDetailsCommand.Execute(value);
            }
        }
        private void ChangeList()
        {
            rent = SelectedTabItem.Id == 0;
            var fList = favorites.Where(f => f.Rent == rent).ToList();
            // If no favorite of the chosen kind exists, the API call is skipped and the empty
            // state is shown.
            if (fList != null && fList?.Count > 0)
            {
                HasFavorites = true;
                userFavorites = new(fList);
                LoadFavoriteList();
            }
            else
            {
                HasFavorites = false;
                FavoritesList = new();
            }
        }
        private async void LoadFavoriteList()
        {
            await RunTaskAsync(async () =>
            {
                // The ids of the tab's favorites are sent to the API together in one request.
                var list = new List<string>();
                foreach (Favorite favorite in userFavorites)
                {
                    list.Add(favorite.Id);
                }

                var properties = await ApiRequest.GetPropertiesById(list);
                // A new array replaces the old one before the loop, so cards from the other tab or
                // an earlier load never mix in.
                FavoritesList = new();
                if (properties != null)
                {
                    foreach (JObject prop in properties.Cast<JObject>())
                    {
                        if (prop.ContainsKey("id"))
                        {
                            prop["favorito"] = true;
                            prop["tipo"] = prop["tipo_mae"]?.ToString() + " " + prop["tipo_imovel"]?.ToString();
                            decimal valorAluguelTotal = 0, valorCompraTotal = 0;
                            if (rent)
                            {
                                // The value is parsed with the current culture. Swapping the dot
                                // means "1500.50" becomes "1500,50", which parses as 1500.50 where
                                // the decimal separator is a comma. If parsing fails, the total
                                // stays 0.
                                if (decimal.TryParse(prop["valor_aluguel"].ToString().Replace(".", ","), out decimal valorAluguel))
                                {
                                    // A price flagged as hidden, or of 10 or less, counts as 0.
                                    // For example "8" gives 0, so valor_total_ becomes false and
                                    // the price is treated as absent.
                                    if (prop["flag_valor_aluguel_nao_exibe_site"].ToString() == "1" || valorAluguel <= 10)
                                    {
                                        valorAluguel = 0;
                                    }
                                    prop["valor_total_"] = valorAluguel > 0;
                                    prop["valor_aluguel"] = valorAluguel;
                                    valorAluguelTotal += valorAluguel;
                                }
                            }
                            else
                            {
                                if (decimal.TryParse(prop["valor"].ToString().Replace(".", ","), out decimal valor))
                                {
                                    // The sale price follows the same rule as rent. The flag ends
                                    // up as valor > 0 either way.
                                    if (prop["flag_valor_nao_exibe_site"].ToString() == "1" || valor <= 10)
                                    {
                                        valor = 0;
                                        prop["valor_total_"] = false;
                                    }
                                    prop["valor_total_"] = valor > 0;
                                    valorCompraTotal = valor;
                                }
                            }
                            prop["aluguel"] = rent;
                            // Only the price that matches the tab goes into valor_total. The other
                            // stays at 0.
                            prop["valor_total"] = rent ? valorAluguelTotal : valorCompraTotal;



                            // Later lines override earlier ones, so a_util takes precedence over
                            // a_terreno, a_construida and a_total.
                            prop["area"] = JObjectHelper.GetVisibility(prop["a_total"]) ? prop["a_total"] : prop["area"];
                            prop["area"] = JObjectHelper.GetVisibility(prop["a_construida"]) ? prop["a_construida"] : prop["area"];
                            prop["area"] = JObjectHelper.GetVisibility(prop["a_terreno"]) ? prop["a_terreno"] : prop["area"];
                            prop["area"] = JObjectHelper.GetVisibility(prop["a_util"]) ? prop["a_util"] : prop["area"];

                            // The flags drive which detail icons a card shows, and tem_detalhes is
                            // true when any of them is.
                            prop["tem_dormitorios"] = JObjectHelper.GetVisibilityFilterZero(prop["dormitorios"]);
                            prop["tem_area"] = JObjectHelper.GetVisibility(prop["area"]);
                            // Convert.ToInt32 turns a missing key into 0, so an absent count shows
                            // no suite or garage.
                            prop["tem_suite"] = Convert.ToInt32(prop["suites"]) > 0;
                            prop["tem_garagem"] = Convert.ToInt32(prop["garagem"]) > 0;
                            prop["tem_detalhes"] = (bool)prop["tem_dormitorios"] || (bool)prop["tem_area"] || (bool)prop["tem_suite"] || (bool)prop["tem_garagem"];
                            // tem_area is set again after tem_detalhes has used the
                            // visibility-based value. From here on it means only that the chosen
                            // area is present and not empty.
                            prop["tem_area"] = prop["area"] != null && prop["area"].ToString() != "";

                            if (prop.ContainsKey("foto_thumb"))
                            {
                                var thumbs = (string)prop["foto_thumb"];
                                if (!string.IsNullOrWhiteSpace(thumbs))
                                {
                                    prop["thumbs_"] = true;
                                    // foto_thumb holds comma-separated image paths. Each becomes
                                    // an entry carrying the property id in id_imovel, which
                                    // SelectImage uses to find the owning card.
                                    string[] th = thumbs.Split(',');
                                    var thList = new JArray();
                                    foreach (var s in th)
                                    {
                                        thList.Add(new JObject
                                        {
                                            ["id"] = new Guid(),
                                            ["id_imovel"] = prop["id"],
                                            ["image"] = s
                                        });
                                    }
                                    prop["thumbs"] = thList;
                                }
                                else
                                {
                                    prop["thumbs_"] = false;
                                }
                            }
                            await Task.Delay(3);
                            FavoritesList.Add(prop);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Builds the favorite record from the property id, the user id and the current tab's rent
        /// flag, then adds it to the session or removes it from there.
        /// </summary>
        private void Favorite(JObject property)
        {
            var favorite = new Favorite()
            {
                Id = property["id"].ToString(),
                UserId = User["id"].ToString(),
                Rent = this.rent
            };
            // A JSON true prints as "True", and the values written back are strings with the same
            // text, so later toggles keep matching. Any other value leaves the favorite unchanged.
            switch (property["favorito"].ToString())
            {
                case "True":
                    property["favorito"] = "False";
                    SessionService.RemoveFavorite(favorite);
                    break;
                case "False":
                    property["favorito"] = "True";
                    SessionService.SetFavorite(favorite);
                    break;
            }
            var index = FavoritesList.IndexOf(FavoritesList.Where(p => p["id"] == property["id"]).FirstOrDefault());
            // A copy in the same place redraws the card; the same object would not.
            FavoritesList[index] = property.DeepClone();
        }
        private void SelectImage(JObject image)
        {
            // Maps a tapped thumbnail back to its property through id_imovel and opens the first
            // card that matches.
            foreach (JObject prop in FavoritesList)
            {
                if (prop["id"].ToString() == image["id_imovel"].ToString())
                {
                    PropertyDetails(prop);
                    break;
                }
            }
        }
        private async void PropertyDetails(JObject property)
        {
            await RunNavTaskAsync(async () =>
            {
                // The details page receives the tab's rent flag on the property itself.
                property["rent"] = rent;
                await Shell.Current.Navigation.PushAsync(new PropertyDetailsPage(property));
                SelectedProperty = null;
            });
        }
    }
}
