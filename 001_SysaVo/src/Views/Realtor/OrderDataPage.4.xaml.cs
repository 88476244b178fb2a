/*
 * Loads order data when the page appears, toggles item visibility and an expander icon on taps and
 * list selection, and passes an OrderModel to waiting callers through a TaskCompletionSource.
 * Callers must take the task from GetValueAsync before SetResult runs, because SetResult completes
 * it and then replaces it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class OrderDataPage : BasePage
    {
        public OrderDataPage()
        {
            InitializeComponent();
        }

        private void BtnContinue_ButtonPressed(object sender, EventArgs e)
        {
            // Set before going back, so it is already true while back navigation is handled.
            isSigned = true;
            OnBackButtonPressed();
        }

        OrderDataViewModel VM => BindingContext as OrderDataViewModel;

        public bool isSigned { get; private set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // VM is null if BindingContext is not an OrderDataViewModel, and then loading is
            // skipped.
            VM?.LoadDataOrder();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void dtnExpander_Tapped(object sender, TappedEventArgs e)
        {
            VM.SetItemProperty("IsVisible", true);
        }

        TaskCompletionSource<OrderModel> tcsDelegate = new TaskCompletionSource<OrderModel>();
        public void SetResult()
        {
            try
            {

                var screenShot = btnContinue.CreateImage();

                tcsDelegate.TrySetResult(new OrderModel
                {
                    SignatureImage = screenShot,
                    Signature = screenShot.ToString(),
                });

                // A new source makes the next GetValueAsync call wait for the next result.
                tcsDelegate = new TaskCompletionSource<OrderModel>();
            }
            catch (Exception ex)
            {
            }
        }
        public Task<OrderModel> GetValueAsync()
        {
            return tcsDelegate.Task;
        }


        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView milestoneSelector = (ListView)sender;
            var car = milestoneSelector.SelectedItem;
            VM.Name = car.ToString();
            // Visibility follows the icon before it flips: "arrow1.png" hides the item and becomes
            // "arrow.png"; any other icon shows it and becomes "arrow1.png".
            VM.SetItemProperty("IsVisible", VM._ExpanderIcon != "arrow1.png");
            VM._ExpanderIcon = VM._ExpanderIcon == "arrow1.png" ? "arrow.png" : "arrow1.png";
        }
    }
}
