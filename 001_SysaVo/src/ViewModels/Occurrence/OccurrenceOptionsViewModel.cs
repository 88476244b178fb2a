/*
 * Lets a user start an occurrence either for one of their contracts or for another matter. Init
 * fetches the add-occurrence parameters, keeps their "contratos" array and shows the contract
 * option only when that array has entries. The contract command hands that same array to the
 * per-contract page, and the other command opens the occurrence form with no contract and the
 * profile given at construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Occurrence;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Occurrence
{
    /// <summary>
    /// Before creating an occurrence without a contract, the user chooses one of their contracts
    /// (when they have any) or another matter.
    /// </summary>
    public partial class OccurrenceOptionsViewModel : BaseViewModel
    {
        public Command OccurrencePerContractCommand { get; }
        public Command CreateOccurrenceCommand { get; }

        [ObservableProperty]
        bool showContracts;

        /// <summary>
        /// Starts empty and is replaced in Init, so the per-contract page receives an empty array
        /// if it is opened before the request returns.
        /// </summary>
        private JArray contracts = new();

        private readonly int profile;

        public OccurrenceOptionsViewModel(int profile)
        {
            this.profile = profile;
            OccurrencePerContractCommand = new Command(OccurrencePerContract);
            CreateOccurrenceCommand = new Command(CreateOccurrence);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var parameters = await ApiRequest.OccurrenceAddParameters(User);

                contracts = parameters?["contratos"] as JArray ?? new JArray();
                ShowContracts = contracts.Count > 0;
            });
        }

        private async void OccurrencePerContract()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new OccurrencePerContractPage(contracts));
            });
        }

        private async void CreateOccurrence()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new CreateOccurrencePage(null, profile));
            });
        }
    }
}
