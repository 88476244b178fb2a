using SysaVo.ViewModels.Dialog;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.Views.Dialog
{
    public partial class CustomDialogPayment : BasePage
    {
        /// <summary>
        /// The payment object becomes the view model's data; the XAML binds its regra_senha and
        /// pix_ entries.
        /// </summary>
        public CustomDialogPayment(JObject payment)
        {
            InitializeComponent();

            this.BindingContext = new CustomDialogPaymentViewModel(payment);
        }

        /// <summary>
        /// The back key closes the dialog as its close button does; Shell's own way back would
        /// hand the opener the last choice again.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((CustomDialogPaymentViewModel)BindingContext).PopModalNoAnimCommand.Execute(null);
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // BoxViewBackground starts at opacity 0 in XAML; after a 400 ms wait it fades to fully
            // opaque over 800 ms.
            await Task.Delay(400).ContinueWith(task =>
            {
                BoxViewBackground.FadeTo(1, 800);
            });
        }
    }
}
