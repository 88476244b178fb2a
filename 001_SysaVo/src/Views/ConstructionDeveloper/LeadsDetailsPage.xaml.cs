/*
 * Shows one lead, given as a JSON object, through a view model built from it; each time the page
 * appears it gives that view model a command that, when invoked, scrolls the releases list to its
 * last item and then shows it at full opacity.
 */
using SysaVo.ViewModels.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.ConstructionDeveloper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadsDetailsPage : BasePage
    {
        public LeadsDetailsPage(JObject lead)
        {
            InitializeComponent();

            ViewModel = new LeadsDetailsViewModel(lead);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ((LeadsDetailsViewModel)ViewModel).CollectionUpdatedCommand = new Command(() =>
            {
                // Last() throws on an empty sequence, so a null or empty list skips the scroll.
                if (((LeadsDetailsViewModel)ViewModel).Releases != null && ((LeadsDetailsViewModel)ViewModel).Releases.Count > 0)
                {
                    // Scrolling and changing opacity touch UI controls, so both are queued on the
                    // main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ReleasesCollection.ScrollTo(((LeadsDetailsViewModel)ViewModel).Releases.Last(), animate: false);
                        ReleasesCollection.Opacity = 1;
                    });
                }
            });
        }
    }
}
