/*
 * A Xamarin.Forms page showing service details built from a JSON object; each time it appears it
 * sets a command that scrolls the releases list to its last item and makes the list fully opaque.
 */
using System.Linq;

using SysaVo.Controls;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorServiceDetailsPage : BasePage
    {
        public RealtorServiceDetailsPage(JObject jObject)
        {
            InitializeComponent();

            BindingContext = new RealtorServiceDetailsViewModel(jObject);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((RealtorServiceDetailsViewModel)ViewModel).CollectionUpdatedCommand = new Command(() =>
            {
                // A null or empty list is skipped, since Last() throws on an empty sequence.
                if (((RealtorServiceDetailsViewModel)ViewModel).Releases != null && ((RealtorServiceDetailsViewModel)ViewModel).Releases.Count > 0)
                {
                    // Scrolling and changing opacity touch UI controls, so both run on the main
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The scroll is not animated, and the opacity is set to 1.0 only after it.
                        ReleasesCollection.ScrollTo(((RealtorServiceDetailsViewModel)ViewModel).Releases.Last(), null, ScrollToPosition.MakeVisible, false);
                        ReleasesCollection.Opacity = 1.0;
                    });
                }
            });
        }


    }
}
