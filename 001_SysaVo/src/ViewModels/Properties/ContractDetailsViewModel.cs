using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// The owner's view of one property: photos, rent and sale situation and values, description
    /// and features.
    /// </summary>
    public partial class ContractDetailsViewModel : BaseViewModel
    {
        public JObject Contract { get; }

        [ObservableProperty]
        JObject propertyDetails;

        [ObservableProperty]
        JArray gallery = new();

        [ObservableProperty]
        JArray itemsList = new();

        // The photo area is always shown: the gallery when there are photos, a placeholder if not.
        [ObservableProperty]
        bool showPictures = true;

        [ObservableProperty]
        bool hasImage;

        public Command OpenGalleryCommand { get; }

        public ContractDetailsViewModel(JObject property)
        {
            Contract = property;
            // Rows of the contracts list name the property imov_id; the page shows it as REF.
            if (!JObjectHelper.GetVisibility(Contract["id"]) && JObjectHelper.GetVisibility(Contract["imov_id"]))
            {
                Contract["id"] = Contract["imov_id"];
            }

            OpenGalleryCommand = new Command(OpenGallery);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var details = await ApiRequest.GetProperty(Contract);

                if (details == null)
                    return;

                foreach (var key in new[] { "dorms", "suites", "vagas", "lazer", "banheiros" })
                {
                    details[$"{key}_"] = JObjectHelper.GetVisibilityFilterZero(details[key]);
                }

                Gallery = details["fotos"] as JArray ?? new JArray();
                foreach (JObject photo in Gallery)
                {
                    photo["img"] ??= photo["foto"];
                }
                ItemsList = details["caracteristicas"] as JArray ?? new JArray();
                HasImage = Gallery.Count > 0;
                PropertyDetails = details;
            });
        }

        private async void OpenGallery()
        {
            if (Gallery.Count == 0)
                return;

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NewBuildingGalleryPage(Gallery));
            });
        }
    }
}
