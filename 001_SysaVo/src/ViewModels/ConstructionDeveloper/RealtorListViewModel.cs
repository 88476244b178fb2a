/*
 * Loads the realtors on one service from the API, converts each entry's rating and photo, and
 * publishes the array for the list. Selecting a row opens that realtor's details page and then
 * clears the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// The realtors working on one lead's service. Choosing one opens their details.
    /// </summary>
    public partial class RealtorListViewModel : BaseViewModel
    {
        private readonly JObject service;

        [ObservableProperty]
        private JArray realtors;

        [ObservableProperty]
        private JObject selectedRealtor;

        public RealtorListViewModel(JObject service)
        {
            this.service = service;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                // The request sends the signed-in user with the service. A null result returns
                // early, so Realtors keeps its previous value.
                JArray apiResult = await ApiRequest.CustomerServiceRealtors(User, service);
                if (apiResult == null)
                    return;

                foreach (JObject item in apiResult.OfType<JObject>())
                {
                    // Text ratings are parsed with the invariant culture, so "4.5" becomes 4.5 on
                    // any device locale; text that does not parse stays as it is.
                    if (item["avaliacao"]?.Type == JTokenType.String && double.TryParse((string)item["avaliacao"], NumberStyles.Float, CultureInfo.InvariantCulture, out double rating))
                        item["avaliacao"] = rating;
                    item["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(item["avaliacao"]);
                    // No photo falls back to the avatar (TargetNullValue).
                    if (!JObjectHelper.GetVisibility(item["foto"]))
                        item.Remove("foto");
                }
                // This is assigned after the loop, so the list only ever receives entries that are
                // already converted.
                Realtors = apiResult;
            });
        }

        private async void RealtorDetails()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new RealtorDetailsPage(SelectedRealtor));
            });
            // Clearing the selection lets the same realtor be opened again; null is ignored below.
            SelectedRealtor = null;
        }

        /// <summary>
        /// This runs on every change of selection, including the reset to null after navigating.
        /// </summary>
        partial void OnSelectedRealtorChanged(JObject value)
        {
            if (value != null)
                RealtorDetails();
        }
    }
}
