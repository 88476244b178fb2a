/*
 * Shows one property of the user with the contracts tied to it and routes each contract to its
 * installments, occurrences or documents. Init requests the contracts for the property and profile
 * and adds each one with a "cod-seq-dig" code. The three row commands take the tapped contract as
 * their parameter and pass it on with the profile, while the details command opens the property
 * itself.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Documents;
using SysaVo.Views.Occurrence;
using SysaVo.Views.Properties;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// One property of the user with its contracts; each contract leads to its installments,
    /// occurrences and documents.
    /// </summary>
    public partial class ContractPerUnitViewModel : BaseViewModel
    {
        public JObject Property { get; }

        [ObservableProperty]
        bool hasImage;

        [ObservableProperty]
        ObservableCollection<JObject> contractList = new();

        public Command ContractDetailsCommand { get; }
        public Command ContractDetailsPerUnitCommand { get; }
        public Command OccurrenceCommand { get; }
        public Command DocumentsCommand { get; }

        private readonly int profile;

        public ContractPerUnitViewModel(JObject property, int profile)
        {
            Property = property;
            this.profile = profile;
            // Set once from the thumbnail key; loading the contracts does not change it.
            HasImage = JObjectHelper.GetVisibility(Property["imov_thumb"]);

            ContractDetailsCommand = new Command(ContractDetails);
            ContractDetailsPerUnitCommand = new Command<JObject>(ContractDetailsPerUnit);
            OccurrenceCommand = new Command<JObject>(Occurrence);
            DocumentsCommand = new Command<JObject>(Documents);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var ret = await ApiRequest.GetContracts(User, Property, profile, 0);

                // If the request fails or the reply has no "contratos" array, the list stays empty
                // and no message is shown.
                if (ret != null && ret["contratos"] is JArray contracts)
                {
                    foreach (JObject contract in contracts)
                    {
                        // For cod 15, seq 1, dig 3 the row shows "15-1-3"; the key is written on
                        // the reply's own objects, which are then passed to the next pages.
                        contract["codigo"] = $"{contract["cod"]}-{contract["seq"]}-{contract["dig"]}";
                        ContractList.Add(contract);
                    }
                }
            });
        }

        private async void ContractDetails()
        {
            await RunNavTaskAsync(async () =>
            {
                // Takes the property, not a contract, so it works before any contract has loaded.
                await Shell.Current.Navigation.PushAsync(new ContractDetailsPage(Property));
            });
        }

        private async void ContractDetailsPerUnit(JObject contract)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ContractDetailsPerUnitPage(contract, profile));
            });
        }

        private async void Occurrence(JObject contract)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new OccurrencePage(contract, profile));
            });
        }

        private async void Documents(JObject contract)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new DocumentsPage(contract, profile));
            });
        }
    }
}
