/*
 * Lists the realtors of one customer service and opens a realtor's profile when one is picked.
 * Init fetches the list, turns bare photo file names into addresses and adds the avaliacao_ flag.
 * It then sets Loaded even when the request returned null. Picking goes through the generated
 * SelectedRealtor property, whose change hook pushes the profile page and then clears the
 * selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Realtors who took part in one customer service, with department and rating.
    /// </summary>
    public partial class RealtorInAttendanceViewModel : BaseViewModel
    {
        public JObject Service { get; }

        [ObservableProperty]
        private JArray realtors;

        [ObservableProperty]
        private JObject selectedRealtor;

        public RealtorInAttendanceViewModel(JObject service)
        {
            Service = service;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.CustomerServiceRealtors(User, Service);
                if (result != null)
                {
                    // The cast to JObject means every element of the result must be a JSON object.
                    foreach (JObject item in result)
                    {
                        // A bare file name is turned into the staff picture address.
                        if (JObjectHelper.GetVisibility(item["foto"]) && !item["foto"].ToString().StartsWith("http"))
                        {
                            item["foto"] = ApiRequest.CustomerServiceAdminUserPicture(item["foto"]);
                        }
                        // The flag comes from GetVisibilityFilterZero, not GetVisibility, for the
                        // rating.
                        item["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(item["avaliacao"]);
                    }
                    Realtors = result;
                }
                // Loaded is set whether or not the list arrived.
                Loaded = true;
            });
        }

        partial void OnSelectedRealtorChanged(JObject value)
        {
            if (value != null)
            {
                // The null check above keeps the reset inside RealtorDetails from opening a second
                // page, because clearing SelectedRealtor calls this hook again with null.
                RealtorDetails(value);
            }
        }

        private async void RealtorDetails(JObject realtor)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new RealtorDetailsPage(realtor));
                // Clearing the selection lets the same realtor be opened again.
                SelectedRealtor = null;
            });
        }
    }
}
