/*
 * Lets the user pick developments for a customer service. Init loads the list one server page at a
 * time and marks each row as selected when its id is in SelectedBuildingList, which starts from
 * the list passed in. SelectProperty toggles a row and keeps SelectedBuildingList in step,
 * comparing ids as strings. The details page can answer with a SelectPropertyDetailsMessage, which
 * selects that row here. SaveProperties, and ConfirmBack when the user chooses to save, send the
 * list in a SelectPropertiesMessage and then pop the page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using SysaVo.Messages;
using SysaVo.Services;
using SysaVo.Views.NewBuildings;
using Xamarin.Forms;

namespace SysaVo.ViewModels.SelectingServices
{
    /// <summary>
    /// Picks developments (new buildings) for a new customer service. The selection goes back to
    /// CreateServiceViewModel in a SelectPropertiesMessage.
    /// </summary>
    public partial class BuildingViewModel : BaseViewModel
    {
        /// <summary>
        /// Hides the base BackCommand so leaving can ask whether to save changes.
        /// </summary>
        public new Command BackCommand { get; }
        public Command BuildingDetailCommand { get; }
        public Command LoadMoreCommand { get; }
        public Command<JObject> SelectPropertyCommand { get; }
        public Command SavePropertiesCommand { get; }

        [ObservableProperty]
        private ObservableCollection<JObject> newBuildings = new ObservableCollection<JObject>();

        [ObservableProperty]
        private JObject selectedBuilding;

        [ObservableProperty]
        private ObservableCollection<JObject> selectedBuildingList = new ObservableCollection<JObject>();

        /// <summary>
        /// Number of the last server page loaded. The next request asks for page + 1.
        /// </summary>
        private int page = 0;
        /// <summary>
        /// -1 until a reply arrives, and then the count at which Init stops asking for more.
        /// </summary>
        private int total = -1;
        /// <summary>
        /// Set by any toggle. Only then does ConfirmBack ask whether to save.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// A null list keeps the empty selection.
        /// </summary>
        public BuildingViewModel(List<JObject> properties)
        {
            if (properties != null)
                SelectedBuildingList = new ObservableCollection<JObject>(properties);

            BackCommand = new Command(ConfirmBack);
            BuildingDetailCommand = new Command(BuildingDetail);
            // Loading more reuses Init, which fetches the next page.
            LoadMoreCommand = new Command(Init);
            SelectPropertyCommand = new Command<JObject>(SelectProperty);
            SavePropertiesCommand = new Command(SaveProperties);
        }

        public override async void Init()
        {
            // Pages are asked for from 1 until the list holds every development.
            if (IsBusy || (total >= 0 && NewBuildings.Count >= total))
                return;

            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.ListNewBuildings(User, page + 1);
                // A failed or empty reply sets total to the current count, so later calls stop.
                // For example, with 20 rows loaded and a null reply, total becomes 20 and Init
                // returns early from then on.
                if (result == null || !JObjectHelper.GetVisibility(result["empreendimentos"]))
                {
                    total = NewBuildings.Count;
                    return;
                }

                // The page number advances only on a usable reply, so a failed page is not
                // skipped.
                page++;
                // A missing total_lancamentos gives 0, and since any count is at least 0, Init
                // makes no further requests.
                total = result.Value<int?>("total_lancamentos") ?? 0;
                var buildings = result["empreendimentos"].OfType<JObject>().ToList();
                if (buildings.Count == 0)
                    total = NewBuildings.Count;

                foreach (var building in buildings)
                {
                    // Rows arrive already marked when the incoming selection holds the same id.
                    building["selected"] = SelectedBuildingList.Any(x => $"{x["id"]}" == $"{building["id"]}");
                    NewBuildings.Add(building);
                }
            });
        }

        private void SelectProperty(JObject building)
        {
            if (building == null)
                return;
            changed = true;
            int index = NewBuildings.IndexOf(building);
            bool selected = !(building.Value<bool?>("selected") ?? false);
            building["selected"] = selected;
            // Replacing the row makes the list redraw its buttons.
            if (index >= 0)
                NewBuildings[index] = (JObject)building.DeepClone();

            if (selected)
                SelectedBuildingList.Add(building);
            else
                SelectedBuildingList.Remove(SelectedBuildingList.FirstOrDefault(x => $"{x["id"]}" == $"{building["id"]}"));
        }

        private async void BuildingDetail()
        {
            if (SelectedBuilding == null)
                return;
            // Captured before navigation, because SelectedBuilding is cleared once the details
            // page is pushed.
            var building = SelectedBuilding;
            await RunNavTaskAsync(async () =>
            {
                // One-shot reply from the details page when the development is selected there.
                WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                WeakReferenceMessenger.Default.Register<SelectPropertyDetailsMessage>(this, (recipient, message) =>
                {
                    var row = NewBuildings.FirstOrDefault(x => $"{x["id"]}" == $"{message.Value["id"]}");
                    // A reply from the details page only ever selects a row and never deselects
                    // it.
                    if (row != null && !(row.Value<bool?>("selected") ?? false))
                        SelectProperty(row);
                    WeakReferenceMessenger.Default.Unregister<SelectPropertyDetailsMessage>(this);
                });
                await Shell.Current.Navigation.PushAsync(new NewBuildingDetailsPage(building, true));
                SelectedBuilding = null;
            });
        }

        private async void SaveProperties()
        {
            WeakReferenceMessenger.Default.Send(new SelectPropertiesMessage(SelectedBuildingList.ToList()));
            await Shell.Current.Navigation.PopAsync();
        }

        private async void ConfirmBack()
        {
            // Without changes there is no prompt. Choosing "Cancelar" pops the page without
            // sending the selection.
            if (changed && await Shell.Current.DisplayAlert("Salvar?", "Deseja salvar a seleção ou cancelar?", "Salvar", "Cancelar"))
            {
                WeakReferenceMessenger.Default.Send(new SelectPropertiesMessage(SelectedBuildingList.ToList()));
            }
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
