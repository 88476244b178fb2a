/*
 * Shows a payment, given as JSON, in a medium-sized popup whose XAML binds to a view model built
 * from it.
 */
using SysaVo.ViewModels.Dialog;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogPayment : BasePopup
    {
        public DialogPayment(JObject payment)
        {
            InitializeComponent();

            Size = Medium;

            // The popup passes the payment straight to its view model and reads none of its fields
            // itself.
            BindingContext = new DialogPaymentViewModel(payment);
        }
    }
}
