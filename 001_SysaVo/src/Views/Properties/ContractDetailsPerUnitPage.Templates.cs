using SysaVo.Models;
using Xamarin.Forms;

namespace SysaVo.Views.Properties
{
    /// <summary>
    /// Picks the installment row by profile: the payer's row (tenant, guarantor) shows the bank
    /// slip, the receiver's row (landlord, beneficiary) shows the statement and the guarantee.
    /// </summary>
    public partial class ContractDetailsPerUnitPage
    {
        private sealed partial class LandlordInstallmentRow
        {
            internal object[] parentValues;
            internal ContractDetailsPerUnitPage root;
        }

        private DataTemplate InstallmentTemplate(int profile)
        {
            if (profile is (int)ProfilesEnum.Landlord or (int)ProfilesEnum.Authorized)
            {
                return new DataTemplate(new LandlordInstallmentRow { root = this, parentValues = new object[] { this } }.LoadDataTemplate);
            }

            return CreateInstallmentTemplate();
        }
    }
}
