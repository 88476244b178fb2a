/*
 * Lists the contracts handed over by the options page and opens the occurrence form for the one
 * the user taps. The constructor adds display keys to each contract object in place, so the
 * caller's array sees them too. Selecting a row raises OnSelectedContractChanged, which navigates
 * and then clears the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Occurrence;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Occurrence
{
    /// <summary>
    /// The user's contracts; choosing one opens the new occurrence form for it.
    /// </summary>
    public partial class OccurrencePerContractViewModel : BaseViewModel
    {
        [ObservableProperty]
        ObservableCollection<JObject> contracts = new();

        [ObservableProperty]
        JObject selectedContract;

        public OccurrencePerContractViewModel(JArray contracts)
        {
            foreach (JObject contract in contracts ?? new JArray())
            {
                contract["foto_interna_"] = JObjectHelper.GetVisibility(contract["foto"]);
                if (!JObjectHelper.GetVisibility(contract["contract"]))
                {
                    // Builds a code when the contract has none, e.g. cod 12, seq 3, dig 7 gives
                    // "12-3-7".
                    contract["contract"] = $"{contract["cod"]}-{contract["seq"]}-{contract["dig"]}";
                }
                Contracts.Add(contract);
            }
        }

        partial void OnSelectedContractChanged(JObject value)
        {
            // Clearing SelectedContract after navigation calls this again with null, which has to
            // stop here.
            if (value == null)
                return;

            CreateOccurrence(value);
        }

        private async void CreateOccurrence(JObject contract)
        {
            await RunNavTaskAsync(async () =>
            {
                // The contract's access type, when it has one, decides the topics offered.
                int profile = contract["acesso"] != null ? contract.Value<int>("acesso") : 5;
                await Shell.Current.Navigation.PushAsync(new CreateOccurrencePage(contract, profile));
            });
            SelectedContract = null;
        }
    }
}
