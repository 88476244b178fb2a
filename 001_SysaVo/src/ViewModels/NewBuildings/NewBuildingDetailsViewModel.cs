/*
 * Shows one development, first from a copy of the list item and then from that copy merged with
 * the server details. Init replaces Release with a fresh merged copy and fills the galleries,
 * features, stages, video and map from the details. Each of these sections stays at its empty
 * default when the details lack it. The commands open a gallery at the tapped photo, share, go to
 * the interest form, return the original object through WeakReferenceMessenger when selecting, or
 * open the city in the maps app.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Services;
using SysaVo.Views.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.NewBuildings
{
    /// <summary>
    /// One development: photo galleries, video, description, features, construction stages,
    /// delivery date and location. A visitor can share it or send interest; a realtor building
    /// a service selects it instead.
    /// </summary>
    public partial class NewBuildingDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject release;
        [ObservableProperty]
        private JArray galleries = new JArray();
        [ObservableProperty]
        private bool showVideo;
        [ObservableProperty]
        private WebViewSource htmlVideo;
        [ObservableProperty]
        private JArray itemsList = new JArray();
        [ObservableProperty]
        private bool showStages;
        [ObservableProperty]
        private JArray buildingStages = new JArray();
        [ObservableProperty]
        private ImageSource locationImage;
        [ObservableProperty]
        private bool isSelecting;

        public Command<JObject> GalleryCommand { get; }
        public Command ShareCommand { get; }
        public Command ContactCommand { get; }
        public Command SelectPropertyCommand { get; }
        public Command OpenMapCommand { get; }

        /// <summary>
        /// The object received from the list: it keys the details request and is what selection
        /// sends back, while Release is always a separate copy.
        /// </summary>
        private readonly JObject building;

        public NewBuildingDetailsViewModel(JObject building, bool isSelecting)
        {
            this.building = building;
            IsSelecting = isSelecting;

            GalleryCommand = new Command<JObject>(Gallery);
            ShareCommand = new Command(ShareBuilding);
            ContactCommand = new Command(Contact);
            SelectPropertyCommand = new Command(SelectProperty);
            OpenMapCommand = new Command(OpenMap);

            // What the list already had shows while the details load.
            var release = (JObject)building.DeepClone();
            // The flags are added before assigning, so the page first binds to an already prepared
            // object.
            PrepareRelease(release);
            Release = release;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var details = await ApiRequest.GetNewBuildingDetails(building);
                // On failure the list copy stays and every other section keeps its default.
                if (details == null)
                {
                    return;
                }

                var release = (JObject)Release.DeepClone();
                // Replace makes an array in the details take the place of the one in the copy
                // instead of being appended, e.g. [a, b] merged with [c] gives [c]; assigning a
                // new object then raises the change, which editing Release in place would not.
                release.Merge(details, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                PrepareRelease(release);
                Release = release;

                // Galleries: "galerias", each with "nome" and "fotos" (foto, foto_thumb, descricao).
                if (details["galerias"] is JArray galleries)
                {
                    foreach (var gallery in galleries.OfType<JObject>())
                    {
                        if (gallery["fotos"] is JArray photos)
                        {
                            foreach (var photo in photos.OfType<JObject>())
                            {
                                // Each image field falls back to the other, so a photo with only
                                // "foto_thumb" gets it as "foto" too and the reverse; with
                                // neither, both stay empty.
                                photo["foto"] = JObjectHelper.GetVisibility(photo["foto"]) ? photo["foto"] : photo["foto_thumb"];
                                photo["foto_thumb"] = JObjectHelper.GetVisibility(photo["foto_thumb"]) ? photo["foto_thumb"] : photo["foto"];
                                photo["descricao_"] = JObjectHelper.GetVisibility(photo["descricao"]);
                            }
                        }
                    }
                    Galleries = galleries;
                }

                // Features: "caracteristicas", each with "categoria" and "descricao".
                if (details["caracteristicas"] is JArray items)
                {
                    ItemsList = items;
                }

                // Construction stages: "etapas", each with "nome" and "porcentagem".
                if (details["etapas"] is JArray stages)
                {
                    BuildingStages = stages;
                }
                // Read from BuildingStages rather than the details, so without "etapas" the
                // section stays hidden.
                ShowStages = BuildingStages.Count > 0;

                // The video is shown embedded from its URL.
                if (JObjectHelper.GetVisibility(details["video"]))
                {
                    // The URL is embedded as an iframe source sized to fill the web view.
                    HtmlVideo = new HtmlWebViewSource
                    {
                        Html = $"<html><body style=\"margin:0\"><iframe width=\"100%\" height=\"100%\" src=\"{details["video"]}\" frameborder=\"0\" allowfullscreen></iframe></body></html>"
                    };
                    ShowVideo = true;
                }

                if (JObjectHelper.GetVisibility(details["mapa"]))
                {
                    LocationImage = ImageSource.FromUri(new Uri($"{details["mapa"]}"));
                }
            });
        }

        /// <summary>
        /// Adds the visibility flags and the full address the page reads.
        /// </summary>
        private static void PrepareRelease(JObject release)
        {
            // The address is built only when no full address came and a street is present.
            if (!JObjectHelper.GetVisibility(release["endereco_completo"]) && JObjectHelper.GetVisibility(release["endereco"]))
            {
                release["endereco_completo"] = JObjectHelper.FullAddress(release["endereco"], release["numero"], null, null,
                    release["bairro"], release["cidade"], release["estado"]);
            }
            // The keys ending in an underscore are booleans computed from the value fields.
            release["foto_thumb_"] = JObjectHelper.GetVisibility(release["foto_thumb"]);
            release["logo_thumb_"] = JObjectHelper.GetVisibility(release["logo_thumb"]);
            release["lancamento_data_entrega_"] = JObjectHelper.GetVisibility(release["lancamento_data_entrega"]);
        }

        private async void Gallery(JObject photo)
        {
            // The tapped photo is looked up in each gallery's "fotos"; a photo found in none opens
            // nothing.
            var gallery = Galleries.OfType<JObject>()
                .FirstOrDefault(g => g["fotos"] is JArray list && list.Contains(photo));
            if (gallery == null)
            {
                return;
            }

            var photos = (JArray)gallery["fotos"];
            await RunNavTaskAsync(async () =>
            {
                // The gallery page gets that gallery's whole photo list and the tapped photo's
                // index as its start position.
                await Shell.Current.Navigation.PushModalAsync(new NewBuildingGalleryPage(photos, photos.IndexOf(photo)));
            });
        }

        private async void ShareBuilding()
        {
            // Name and full address on two lines; the link is added only when "url_amigavel" has a
            // value.
            var request = new ShareTextRequest
            {
                Title = "Compartilhar lançamento",
                Text = $"{Release["nome_edificio"]}\n{Release["endereco_completo"]}"
            };
            if (JObjectHelper.GetVisibility(Release["url_amigavel"]))
            {
                request.Uri = $"{Release["url_amigavel"]}";
            }
            await Share.RequestAsync(request);
        }

        private async void Contact()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NewBuildingContactPage(Release));
            });
        }

        /// <summary>
        /// Hands the development to the service being built, with its current "selected" state
        /// (the receiver toggles it), and goes back.
        /// </summary>
        private async void SelectProperty()
        {
            await RunNavTaskAsync(async () =>
            {
                // A missing flag becomes false, so the message always carries a boolean to toggle.
                if (building["selected"] == null)
                {
                    building["selected"] = false;
                }
                // The receiver gets the same object this page was opened with, not the Release
                // copy.
                WeakReferenceMessenger.Default.Send(new SelectPropertyDetailsMessage(building));
                await Shell.Current.Navigation.PopAsync();
            });
        }

        private async void OpenMap()
        {
            // The city is required; the postal code goes along even when empty.
            if (!JObjectHelper.GetVisibility(Release["cidade"]))
            {
                return;
            }

            try
            {
                await Map.OpenAsync(new Placemark
                {
                    Locality = $"{Release["cidade"]}",
                    PostalCode = $"{Release["cep"]}",
                    CountryName = "Brasil"
                });
            }
            catch (Exception e)
            {
                // A failure to open the maps app is only logged.
                Console.WriteLine(e);
            }
        }
    }
}
