/*
 * Shows a dialog page whose view model is built from the given url, and fades its background box
 * in shortly after the page appears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Dialog
{
    public partial class CustomDialogReportYearPage : SysaVo.Views.BasePage
    {
        public CustomDialogReportYearPage(string url)
        {
            InitializeComponent();
            BindingContext = new ViewModels.Dialog.CustomDialogReportYearViewModel(url);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The fade starts 400 ms after appearing and runs for 800 ms, so the background
            // reaches full opacity about 1.2 seconds in.
            await Task.Delay(400).ContinueWith(task =>
            {
                BoxViewBackground.FadeTo(1, 800, Xamarin.Forms.Easing.Linear);
            });
        }
    }
}
