using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Dialog
{
    /// <summary>
    /// Pay a pending bill by bank slip (PopupResultId 0) or PIX copy-and-paste (1); the opener
    /// (MenuViewModel) acts on the choice, PopupSender = BankSlipPix.
    /// </summary>
    public class CustomDialogPaymentViewModel : BaseViewModel
    {
        public JObject Payment { get; }

        public Command BankSlipCommand { get; }
        public Command PixCommand { get; }

        public CustomDialogPaymentViewModel(JObject payment)
        {
            Payment = payment ?? new JObject();
            // The PIX row shows only when the bill has a PIX code.
            Payment["pix_"] = JObjectHelper.GetVisibility(Payment["url_pix_copia_cola"]);

            BankSlipCommand = new Command(() => DismissModalCommand.Execute(new DialogLists { Id = 0, Text = "Boleto", Sender = DialogListParam.BankSlipPix }));
            PixCommand = new Command(() => DismissModalCommand.Execute(new DialogLists { Id = 1, Text = "PIX", Sender = DialogListParam.BankSlipPix }));
        }
    }
}
