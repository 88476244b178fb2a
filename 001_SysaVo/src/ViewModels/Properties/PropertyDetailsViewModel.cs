/*
 * Shows a listed property and lets the user favourite, share or enquire about it and browse its
 * photos. The constructor keeps the listing's rent flag and prepares a copy of the listing at
 * once, so the page has content straight away. Init merges the loaded details over a new copy,
 * restores the rent flag and looks up the favourite state for a signed-in user. It then prepares
 * that copy and only afterwards swaps it into Property. Prepare also refills the photo, feature,
 * video and tour properties, so each call replaces what the previous one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.NewBuildings;
using SysaVo.Views.Properties;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// A listed property: photos, video, 360 tour, values and features. The property comes from
    /// a listing (search or favourites) with "rent" set; the details are loaded by its id.
    /// </summary>
    public partial class PropertyDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject property;
        [ObservableProperty]
        private JArray photos = new JArray();
        [ObservableProperty]
        private JArray features = new JArray();
        [ObservableProperty]
        private JArray categories = new JArray();
        [ObservableProperty]
        private List<WebViewSource> videos = new List<WebViewSource>();
        [ObservableProperty]
        private bool showVideo;
        [ObservableProperty]
        private WebViewSource tour360;
        [ObservableProperty]
        private bool show360;

        public Command<JObject> GalleryCommand { get; }
        public Command FavoriteCommand { get; }
        public Command ShareCommand { get; }
        public Command ContactCommand { get; }

        /// <summary>
        /// Read from the incoming listing, with a missing "rent" counting as rent. It decides which
        /// price and flags Prepare uses, and it is written back after the merge so the details
        /// cannot change it.
        /// </summary>
        private readonly bool rent;

        public PropertyDetailsViewModel(JObject property)
        {
            rent = property["rent"] == null || (bool)property["rent"];
            // A copy, so the display keys added later stay off the listing's own object.
            Property = (JObject)property.DeepClone();

            GalleryCommand = new Command<JObject>(Gallery);
            FavoriteCommand = new Command(Favorite);
            ShareCommand = new Command(SharePropertyAsync);
            ContactCommand = new Command(Contact);

            // What the listing already had shows while the details load.
            Prepare(Property);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var details = await ApiRequest.GetPropertyDetails(Property);
                var prop = (JObject)Property.DeepClone();
                if (details != null)
                {
                    // With Replace, an array in the details, such as "fotos", takes the place of
                    // the listing's array instead of being merged item by item.
                    prop.Merge(details, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                }
                prop["rent"] = rent;
                if (User != null)
                {
                    prop["favorito"] = await SessionService.SearchFavorite(NewFavorite(prop));
                }
                Prepare(prop);
                // Assigning a new object raises the change that rebinds the page; Prepare runs
                // first, so the page never sees the merged copy without its display keys.
                Property = prop;
            });
        }

        /// <summary>
        /// Adds the keys the page reads: price for the tab, feature chips, photos, videos and the
        /// 360 tour.
        /// </summary>
        private void Prepare(JObject prop)
        {
            // E.g. "Residencial" and "Apartamento" become "Residencial Apartamento"; with only one
            // of them, Trim drops the spare space; with neither, the existing "tipo" stays.
            prop["tipo"] = JObjectHelper.GetVisibility(prop["tipo_mae"]) || JObjectHelper.GetVisibility(prop["tipo_imovel"])
                ? $"{prop["tipo_mae"]} {prop["tipo_imovel"]}".Trim()
                : prop["tipo"];
            prop["aluguel"] = rent;
            // Normalises the value to a bool: a boolean true or the text "true" in any case gives
            // true, and anything else, or a missing key, gives false. The cast in Favorite depends
            // on this.
            prop["favorito"] = prop["favorito"] != null && $"{prop["favorito"]}".ToLower() == "true";

            decimal value = rent ? JObjectHelper.DecimalFormat(prop["valor_aluguel"]) : JObjectHelper.DecimalFormat(prop["valor"]);
            var hidden = rent ? $"{prop["flag_valor_aluguel_nao_exibe_site"]}" == "1" : $"{prop["flag_valor_nao_exibe_site"]}" == "1";
            // Runs when either price key exists. For a rental with valor_aluguel 2500 and the
            // hidden flag not "1", valor_total is 2500 and shown; at 8, or with the flag "1", it
            // becomes 0 and the price is hidden.
            if (prop["valor_aluguel"] != null || prop["valor"] != null)
            {
                if (hidden || value <= 10)
                {
                    value = 0;
                }
                prop["valor_total"] = value;
                prop["valor_total_"] = value > 0;
            }
            else
            {
                // Without price keys, a valor_total already on the object is kept, and it is shown
                // only if it passes the zero filter.
                prop["valor_total_"] = JObjectHelper.GetVisibilityFilterZero(prop["valor_total"]);
            }

            if (!JObjectHelper.GetVisibility(prop["endereco_completo"]) && JObjectHelper.GetVisibility(prop["cidade"]))
            {
                // A short address from neighbourhood, city and state is built only when there is a
                // city but no full address.
                prop["endereco_completo"] = JObjectHelper.ShortAddress(prop["bairro_nome"], prop["cidade"], prop["estado"]);
            }
            prop["endereco_completo_"] = JObjectHelper.GetVisibility(prop["endereco_completo"]);

            var features = new JArray();
            AddFeature(features, prop["dormitorios"], "dormitório", "dormitórios");
            AddFeature(features, prop["suites"], "suíte", "suítes");
            AddFeature(features, prop["banheiros"], "banheiro", "banheiros");
            AddFeature(features, prop["garagem"], "vaga", "vagas");
            // Usable area comes first, then total area, then "area"; the first that passes
            // GetVisibilityFilterZero is used, e.g. a_util 85 gives the chip "85 m²".
            var area = JObjectHelper.GetVisibilityFilterZero(prop["a_util"]) ? prop["a_util"]
                : JObjectHelper.GetVisibilityFilterZero(prop["a_total"]) ? prop["a_total"] : prop["area"];
            if (JObjectHelper.GetVisibilityFilterZero(area))
            {
                features.Add(new JObject { ["descricao"] = $"{area} m²" });
            }
            // The condominium fee is shown only for rentals; the N format uses the current
            // culture's separators, with two decimals.
            if (rent && JObjectHelper.GetVisibilityFilterZero(prop["valor_condominio"]))
            {
                features.Add(new JObject { ["descricao"] = $"Condomínio R$ {JObjectHelper.DecimalFormat(prop["valor_condominio"]):N}" });
            }
            if (JObjectHelper.GetVisibilityFilterZero(prop["valor_iptu"]))
            {
                features.Add(new JObject { ["descricao"] = $"IPTU R$ {JObjectHelper.DecimalFormat(prop["valor_iptu"]):N}" });
            }
            Features = features;

            if (prop["caracteristicas"] is JArray groups)
            {
                Categories = groups;
            }

            // Photos: the "fotos" list, or the comma-separated thumbnails of the listing.
            var photos = new JArray();
            // Entries may be objects with foto, foto_thumb and descricao, or plain URL strings;
            // the thumbnail falls back to the full URL.
            if (prop["fotos"] is JArray fotos)
            {
                foreach (var foto in fotos)
                {
                    var url = foto.Type == JTokenType.Object ? $"{foto["foto"]}" : $"{foto}";
                    var thumb = foto.Type == JTokenType.Object && JObjectHelper.GetVisibility(foto["foto_thumb"]) ? $"{foto["foto_thumb"]}" : url;
                    var description = foto.Type == JTokenType.Object ? $"{foto["descricao"]}" : "";
                    AddPhoto(photos, url, thumb, description);
                }
            }
            else if (prop["thumbs"] is JArray thumbs)
            {
                foreach (var thumb in thumbs)
                {
                    AddPhoto(photos, $"{thumb["image"]}", $"{thumb["image"]}", "");
                }
            }
            else if (JObjectHelper.GetVisibility(prop["foto_thumb"]))
            {
                // E.g. "a.jpg, b.jpg" gives two photos, each URL trimmed and used as its own
                // thumbnail.
                foreach (var url in $"{prop["foto_thumb"]}".Split(','))
                {
                    AddPhoto(photos, url.Trim(), url.Trim(), "");
                }
            }
            Photos = photos;

            // The video: one link, or several separated by commas.
            var videos = new List<WebViewSource>();
            // A missing "video" formats as an empty string, which splits into one blank part and
            // so yields no videos.
            foreach (var url in $"{prop["video"]}".Split(','))
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    videos.Add(new UrlWebViewSource { Url = url.Trim() });
                }
            }
            Videos = videos;
            ShowVideo = videos.Count > 0;

            Show360 = JObjectHelper.GetVisibility(prop["tour_360"]);
            Tour360 = Show360 ? new UrlWebViewSource { Url = $"{prop["tour_360"]}" } : null;
        }

        private static void AddFeature(JArray features, JToken quantity, string one, string many)
        {
            if (!JObjectHelper.GetVisibilityFilterZero(quantity))
            {
                return;
            }
            // The singular form is used only when the quantity reads exactly "1": 1 gives "1
            // suíte" and 3 gives "3 suítes".
            features.Add(new JObject { ["descricao"] = $"{quantity} {($"{quantity}" == "1" ? one : many)}" });
        }

        private static void AddPhoto(JArray photos, string url, string thumb, string description)
        {
            // Blank URLs, including empty items between commas, are dropped.
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            photos.Add(new JObject
            {
                ["foto"] = url,
                ["foto_thumb_OK"] = thumb,
                ["descricao"] = description,
                ["descricao_"] = !string.IsNullOrWhiteSpace(description)
            });
        }

        private Favorite NewFavorite(JObject prop)
        {
            // Built from the property id, the user id and the rent flag; callers need a signed-in
            // User because the user id is read here.
            return new Favorite
            {
                Id = $"{prop["id"]}",
                UserId = $"{User["id"]}",
                Rent = rent
            };
        }

        private void Favorite()
        {
            // Favourites belong to a user; guests don't see the button.
            if (User is null)
            {
                return;
            }

            // Works on a copy and assigns it back, because reassigning the same object would raise
            // no change and the button would not update.
            var prop = (JObject)Property.DeepClone();
            if ((bool)prop["favorito"])
            {
                SessionService.RemoveFavorite(NewFavorite(prop));
                prop["favorito"] = false;
            }
            else
            {
                SessionService.SetFavorite(NewFavorite(prop));
                prop["favorito"] = true;
            }
            Property = prop;
            MessagingCenter.Send<object>(this, "UpdateFavoriteList");
        }

        private async void Gallery(JObject photo)
        {
            if (Photos.Count == 0)
            {
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                // Opens modally at the tapped photo's index; a photo that is not in the list gives
                // -1.
                await Shell.Current.Navigation.PushModalAsync(new NewBuildingGalleryPage(Photos, Photos.IndexOf(photo)));
            });
        }

        private async void SharePropertyAsync()
        {
            // E.g. "Residencial Apartamento - Ref. site 123", with the description on the next
            // line; the link is added only when "url" has a value.
            var text = $"{Property["tipo"]} - Ref. site {Property["id_c"]}\n{Property["descricao"]}";
            var request = new ShareTextRequest
            {
                Title = "Compartilhar imóvel",
                Text = text
            };
            if (JObjectHelper.GetVisibility(Property["url"]))
            {
                request.Uri = $"{Property["url"]}";
            }
            await Share.RequestAsync(request);
        }

        private async void Contact()
        {
            await RunNavTaskAsync(async () =>
            {
                // The prepared copy carries "rent", which the contact form reads to preselect rent
                // or buy.
                await Shell.Current.Navigation.PushAsync(new ContactPage(Property));
            });
        }
    }
}
