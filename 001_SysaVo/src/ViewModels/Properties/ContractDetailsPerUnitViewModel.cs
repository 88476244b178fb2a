/*
 * Loads the installments of one contract for the given profile and opens the details of a chosen
 * installment. The constructor writes a display code into the contract object it receives, which
 * the caller shares. Init asks for the contract details and adds each entry of "parcelas" with its
 * visibility flags. InstallmentDetails builds a small request object from the contract and the
 * tapped installment for the next page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Properties;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// The installments of one contract, as the payer (tenant, guarantor) or the receiver
    /// (landlord, beneficiary) sees them; a tap opens the installment's details.
    /// </summary>
    public partial class ContractDetailsPerUnitViewModel : BaseViewModel
    {
        public JObject Contract { get; }

        [ObservableProperty]
        ObservableCollection<JObject> installments = new();

        public Command InstallmentDetailsCommand { get; }

        private readonly int profile;

        public ContractDetailsPerUnitViewModel(JObject contract, int profile)
        {
            Contract = contract;
            // E.g. cod 7, seq 2, dig 4 gives "7-2-4"; this overwrites any "codigo" already on the
            // object.
            Contract["codigo"] = $"{Contract["cod"]}-{Contract["seq"]}-{Contract["dig"]}";
            this.profile = profile;

            InstallmentDetailsCommand = new Command<JObject>(InstallmentDetails);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var ret = await ApiRequest.GetContractDetails(User, Contract, profile);

                // A failed request, or a reply without an installment array, leaves the list
                // empty.
                if (ret == null || ret["parcelas"] is not JArray list)
                    return;

                foreach (JObject installment in list)
                {
                    // Fields ending in "_" are the visibility flags of the field of the same name.
                    installment["parc_bol_emi_"] = JObjectHelper.GetVisibilityFilterZero(installment["parc_bol_emi"]);
                    installment["parc_ext_emi_"] = JObjectHelper.GetVisibilityFilterZero(installment["parc_ext_emi"]);
                    installment["parc_ext_pg_"] = JObjectHelper.GetVisibilityFilterZero(installment["parc_ext_pg"]);
                    installment["parc_gar_"] = JObjectHelper.GetVisibilityFilterZero(installment["parc_gar"]);
                    Installments.Add(installment);
                }
            });
        }

        private async void InstallmentDetails(JObject installment)
        {
            // The command can fire without a parameter; nothing happens then.
            if (installment == null)
                return;

            await RunNavTaskAsync(async () =>
            {
                // Only these six keys reach the next page: the contract's three code parts plus
                // the installment's number, guarantee and payment fields.
                var contract = new JObject
                {
                    ["cod"] = Contract["cod"],
                    ["seq"] = Contract["seq"],
                    ["dig"] = Contract["dig"],
                    ["num_parcela"] = installment["parc_num"],
                    ["garantido"] = installment["parc_gar"],
                    ["pagamento"] = installment["parc_bol_pg"]
                };
                await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(contract, profile));
            });
        }
    }
}
