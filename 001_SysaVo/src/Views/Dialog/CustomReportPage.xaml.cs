/*
 * Dialog page code-behind that binds a report view model built from a URL, then fades in a
 * background box after the page appears.
 */
using SysaVo.ViewModels.Dialog;
using Xamarin.Forms;

namespace SysaVo.Views.Dialog
{
    public partial class CustomReportPage : BasePage
    {
        public CustomReportPage(string url)
        {
            InitializeComponent();

            BindingContext = new CustomReportViewModel(url);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Waits 400 ms, then fades the background to full opacity over 800 ms.
            await System.Threading.Tasks.Task.Delay(400).ContinueWith(task =>
            {
                BoxViewBackground.FadeTo(1, 800);
            });
        }
    }
}
