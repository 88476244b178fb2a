/*
 * Pages through the developments into NewBuildings: Init loads page 1 and each LoadMore asks for
 * the next page and appends it. The server's total_lancamentos stops paging once the list reaches
 * it. A failed request, a missing array or an empty page sets total to the current count, which
 * stops it too. Tapping an item opens its details and then clears the selection.
 */
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.NewBuildings
{
    /// <summary>
    /// The agency's new developments ("Lançamentos"), paged; guests see them too.
    /// </summary>
    public partial class NewBuildingViewModel : BaseViewModel
    {
        [ObservableProperty]
        private RangeObservableCollection<JObject> newBuildings = new RangeObservableCollection<JObject>();
        [ObservableProperty]
        private JObject selectedBuilding;
        [ObservableProperty]
        private bool hasBuildings = true;

        public Command BuildingDetailCommand { get; }
        public Command LoadMoreCommand { get; }

        private int page = 0;
        private int total = 0;

        public NewBuildingViewModel()
        {
            BuildingDetailCommand = new Command(BuildingDetail);
            LoadMoreCommand = new Command(LoadMore);
        }

        public override void Init()
        {
            LoadMore();
        }

        /// <summary>
        /// Pages start at 1; loading stops once the list holds total_lancamentos items or a page
        /// comes back empty.
        /// </summary>
        private async void LoadMore()
        {
            // The first call always proceeds; later ones stop once the count reaches total, e.g.
            // 25 items loaded of a total of 25.
            if (page > 0 && NewBuildings.Count >= total)
            {
                return;
            }

            await RunTaskAsync(async () =>
            {
                // Incremented before the request, so the next call asks for the following page.
                page++;
                var response = await ApiRequest.ListNewBuildings(User, page);
                if (response != null)
                {
                    // A missing or non-integer total becomes 0, so the next call returns at once
                    // even if items arrived.
                    total = response["total_lancamentos"]?.Type == JTokenType.Integer ? (int)response["total_lancamentos"] : 0;
                    if (response["empreendimentos"] is JArray buildings)
                    {
                        foreach (var building in buildings.Cast<JObject>())
                        {
                            // Boolean flag set from whether the thumbnail has a value.
                            building["foto_thumb_"] = JObjectHelper.GetVisibility(building["foto_thumb"]);
                        }
                        NewBuildings.AddRange(buildings.Cast<JObject>());
                        if (buildings.Count == 0)
                        {
                            total = NewBuildings.Count;
                        }
                    }
                    else
                    {
                        total = NewBuildings.Count;
                    }
                }
                else
                {
                    // Nothing more to ask for after a failed request.
                    total = NewBuildings.Count;
                }

                // False only when no development has been loaded.
                HasBuildings = NewBuildings.Count > 0;
            });
        }

        private async void BuildingDetail()
        {
            // The selection is cleared after navigation, which runs this command again with no
            // building.
            var building = SelectedBuilding;
            if (building is null)
            {
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NewBuildingDetailsPage(building));
            });
            SelectedBuilding = null;
        }
    }
}
