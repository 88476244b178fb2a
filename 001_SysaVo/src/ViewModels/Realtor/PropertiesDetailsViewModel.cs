/*
 * Shows a property to the realtor and drives the actions around it. The page starts on the list's
 * own object. Init fetches the full details, unwraps a "retorno" envelope, and hands the details
 * to Fill, which adds the keys the page binds to: formatted values with their visibility flags,
 * photos, feature chips, categories and 360° tour sources. The options sheet is a modal dialog
 * that answers through the PopupResultId and PopupSender query properties; the sender hook takes
 * one answer per opening and passes it to OpenOption. When the page is opened to pick a property
 * for a service, Select sends the list's own object back through the messenger and leaves the
 * page.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.NewBuildings;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// A property as the realtor sees it: photos, 360° tours, features, and the options sheet
    /// that opens its pickers, owners, keys, follow-up and history. In the selection flow of a
    /// service it offers "Selecionar" instead.
    /// </summary>
    [QueryProperty(nameof(PopupResultId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class PropertiesDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The list's own item: the selection flow finds it again by reference.
        /// </summary>
        private readonly JObject property;

        /// <summary>
        /// Starts as the list's object, so the page shows something before Fill replaces it with
        /// the full details.
        /// </summary>
        [ObservableProperty]
        private JObject propertyDetails;

        [ObservableProperty]
        private JArray photos = new JArray();

        [ObservableProperty]
        private JArray features = new JArray();

        [ObservableProperty]
        private JArray categories = new JArray();

        /// <summary>
        /// One web source per 360° tour address.
        /// </summary>
        [ObservableProperty]
        private List<WebViewSource> tours = new List<WebViewSource>();

        [ObservableProperty]
        private bool showPhotos;

        [ObservableProperty]
        private bool show360;

        [ObservableProperty]
        private bool selecting;

        [ObservableProperty]
        private bool showOptions;

        /// <summary>
        /// -1 means no answer has come; the sender hook ignores negative values.
        /// </summary>
        [ObservableProperty]
        private int popupResultId = -1;

        [ObservableProperty]
        private string popupSender;

        /// <summary>
        /// Set while the options sheet is open: its answer is taken once, and answers repeated
        /// by later navigation back to this page are ignored.
        /// </summary>
        private bool awaitingOption;

        public Command<JObject> GalleryCommand { get; }
        public Command OptionsCommand { get; }
        public Command SelectCommand { get; }
        public Command CreateVisitCommand { get; }
        public Command CreateProposalCommand { get; }

        public PropertiesDetailsViewModel(JObject property, bool selecting)
        {
            this.property = property;
            Selecting = selecting;
            PropertyDetails = property;

            GalleryCommand = new Command<JObject>(Gallery);
            OptionsCommand = new Command(Options);
            SelectCommand = new Command(Select);
            CreateVisitCommand = new Command(CreateVisit);
            CreateProposalCommand = new Command(CreateProposal);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject details = null;
                try
                {
                    details = await ApiRequest.PropertyRealtorDetails(User, property);
                }
                catch (Exception e)
                {
                    // A failed request is logged with the property id and then treated like an
                    // empty answer.
                    ErrorService.CrashesTrackError(e, nameof(PropertiesDetailsViewModel), nameof(Init), $"{property["id"]}");
                }

                if (details == null)
                {
                    await Shell.Current.DisplayAlert("Atenção", "Não foi possível carregar o imóvel.", "OK");
                    return;
                }
                // The answer may come in the usual envelope.
                if (details["retorno"] is JObject inner)
                    details = inner;

                Fill(details);
            });
        }

        /// <summary>
        /// Adds the keys the page shows: type, address, values with their flags, the photo list,
        /// the feature chips, the categories and the 360° tour addresses.
        /// </summary>
        public void Fill(JObject details)
        {
            // The details keep the list item's id when the server leaves it out, because later
            // calls made with PropertyDetails may rely on it.
            if (!details.ContainsKey("id"))
                details["id"] = property["id"];
            // When "tipo" is empty, it is built from parent type and type. For example, "Casa" and
            // "" give "Casa" after Trim.
            details["tipo"] = details["tipo"].GetVisibility() ? details["tipo"] : $"{details["tipo_mae"]} {details["tipo_imovel"]}".Trim();
            if (!details["endereco_completo"].GetVisibility())
                details["endereco_completo"] = JObjectHelper.FullAddress(details["endereco"] ?? "", details["numero"], details["complemento"],
                    details["unidade"], details["bairro_nome"], details["cidade"], details["estado"]);
            // The visibility flags are read from the raw values before DecimalFormat replaces
            // them, so zero prices stay hidden.
            details["aluguel_"] = JObjectHelper.GetVisibilityFilterZero(details["valor_aluguel"]);
            details["venda_"] = JObjectHelper.GetVisibilityFilterZero(details["valor"]);
            details["valor_aluguel"] = JObjectHelper.DecimalFormat(details["valor_aluguel"]);
            details["valor"] = JObjectHelper.DecimalFormat(details["valor"]);
            details["descricao_"] = details["descricao"].GetVisibility();

            var photos = new JArray();
            if (details["fotos"] is JArray fotos)
            {
                foreach (var foto in fotos)
                {
                    // A photo may be an object or a bare address string; a missing thumbnail falls
                    // back to the full image.
                    var url = foto.Type == JTokenType.Object ? $"{foto["foto"]}" : $"{foto}";
                    var thumb = foto.Type == JTokenType.Object && foto["foto_thumb"].GetVisibility() ? $"{foto["foto_thumb"]}" : url;
                    var description = foto.Type == JTokenType.Object ? $"{foto["descricao"]}" : "";
                    photos.Add(new JObject
                    {
                        ["foto"] = url,
                        ["foto_thumb_OK"] = thumb,
                        ["descricao"] = description,
                        ["descricao_"] = !string.IsNullOrWhiteSpace(description)
                    });
                }
            }
            Photos = photos;
            ShowPhotos = photos.Count > 0;

            var features = new JArray();
            AddFeature(features, details["dormitorios"], "dormitório", "dormitórios");
            AddFeature(features, details["suites"], "suíte", "suítes");
            AddFeature(features, details["banheiros"], "banheiro", "banheiros");
            AddFeature(features, details["garagem"], "vaga", "vagas");
            // Only the first non-zero area is shown, taken in this key order. For example, a_util
            // 0 and a_construida 120 give the chip "120 m²".
            foreach (var key in new[] { "a_util", "a_construida", "a_terreno", "a_total", "area" })
            {
                if (JObjectHelper.GetVisibilityFilterZero(details[key]))
                {
                    features.Add(new JObject { ["descricao"] = $"{details[key]} m²" });
                    break;
                }
            }
            Features = features;

            Categories = details["caracteristicas"] as JArray ?? new JArray();

            // tour_360 holds one address or a list of them.
            var tours = new List<WebViewSource>();
            // List entries that are not visible are skipped; a single string adds one source.
            if (details["tour_360"] is JArray list)
            {
                foreach (var url in list)
                    if (url.GetVisibility())
                        tours.Add(new UrlWebViewSource { Url = $"{url}" });
            }
            else if (details["tour_360"].GetVisibility())
            {
                tours.Add(new UrlWebViewSource { Url = $"{details["tour_360"]}" });
            }
            Tours = tours;
            Show360 = tours.Count > 0;

            // Assigned last, so the page is bound to the details once every derived key has been
            // added.
            PropertyDetails = details;
            // The options sheet stays hidden until details load, and it never appears while
            // selecting.
            ShowOptions = !Selecting;
        }

        private static void AddFeature(JArray features, JToken quantity, string one, string many)
        {
            if (JObjectHelper.GetVisibilityFilterZero(quantity))
                features.Add(new JObject { ["descricao"] = $"{quantity} {($"{quantity}" == "1" ? one : many)}" });
        }

        private JArray DetailsList(string key)
        {
            // A missing key, or a key that is not an array, gives an empty list, so the pages
            // below always receive a list.
            return PropertyDetails?[key] as JArray ?? new JArray();
        }

        private async void Gallery(JObject photo)
        {
            if (Photos.Count == 0)
                return;
            // Tapping the gallery opens at index 0, as does a photo that is not in Photos, since
            // IndexOf returns -1 and Math.Max lifts it to 0.
            int position = photo == null ? 0 : Math.Max(0, Photos.IndexOf(photo));
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new NewBuildingGalleryPage(Photos, position));
            });
        }

        private async void Options()
        {
            await RunNavTaskAsync(async () =>
            {
                // The owners are offered only when the realtor may see them.
                bool showLandlords = DetailsList("proprietarios").Count > 0;
                // Set before the dialog is pushed, so the sender hook accepts the answer this
                // dialog gives.
                awaitingOption = true;
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogNavigation((int)DialogListParam.PropertyOptions, showLandlords: showLandlords));
            });
        }

        /// <summary>
        /// The options sheet answers through PopupResultId and PopupSender.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            // The sender is parsed from its name.
            Enum.TryParse(value, out DialogListParam sender);
            if (sender == DialogListParam.PropertyOptions && awaitingOption && PopupResultId >= 0)
            {
                // Cleared before acting, so a repeated sender value after later navigation finds
                // the flag off.
                awaitingOption = false;
                var option = (DialogPropertyOptionsEnum)PopupResultId;
                // Deferred until the dialog has finished closing before the chosen page is pushed.
                AfterNavigation(() => OpenOption(option));
            }
            // Resetting lets the same sender name raise a change next time. The reset re-enters
            // this hook, which returns at the empty check.
            PopupSender = string.Empty;
        }

        public async void OpenOption(DialogPropertyOptionsEnum option)
        {
            await RunNavTaskAsync(async () =>
            {
                switch (option)
                {
                    case DialogPropertyOptionsEnum.Captadores:
                        await Shell.Current.Navigation.PushModalAsync(new RealtorPickupsPage(PropertyDetails, DetailsList("captadores")));
                        break;
                    case DialogPropertyOptionsEnum.Proprietarios:
                        // The server keeps a log of who looked at the owners.
                        await ApiRequest.PropertyRegisterLandlordsView(User, PropertyDetails);
                        await Shell.Current.Navigation.PushModalAsync(new RealtorLandlordPage(PropertyDetails, DetailsList("proprietarios")));
                        break;
                    case DialogPropertyOptionsEnum.Chaves:
                        await Shell.Current.Navigation.PushModalAsync(new RealtorKeysPage(PropertyDetails, DetailsList("chaves")));
                        break;
                    case DialogPropertyOptionsEnum.FollowUp:
                        await Shell.Current.Navigation.PushModalAsync(new RealtorFollowUpPage(PropertyDetails));
                        break;
                    case DialogPropertyOptionsEnum.Historico:
                        await Shell.Current.Navigation.PushModalAsync(new RealtorHistoryPage(PropertyDetails));
                        break;
                    case DialogPropertyOptionsEnum.RegistrarVisita:
                        // Visit and proposal pages are pushed onto the navigation stack, not shown
                        // as modals, and receive no property.
                        await Shell.Current.Navigation.PushAsync(new CreateVisitPage());
                        break;
                    case DialogPropertyOptionsEnum.RegistrarProposta:
                        await Shell.Current.Navigation.PushAsync(new CreateProposalPage());
                        break;
                }
            });
        }

        private void CreateVisit()
        {
            OpenOption(DialogPropertyOptionsEnum.RegistrarVisita);
        }

        private void CreateProposal()
        {
            OpenOption(DialogPropertyOptionsEnum.RegistrarProposta);
        }

        /// <summary>
        /// Hands the property back to the selection list, which toggles it unless it is already
        /// selected.
        /// </summary>
        private async void Select()
        {
            await RunNavTaskAsync(async () =>
            {
                // Makes sure the key exists before the list receives the object; an existing value
                // is left alone.
                if (property["selected"] == null)
                    property["selected"] = false;
                // The message carries the same reference the list holds.
                WeakReferenceMessenger.Default.Send(new SelectPropertyDetailsMessage(property));
                await Shell.Current.Navigation.PopAsync();
            });
        }
    }
}
