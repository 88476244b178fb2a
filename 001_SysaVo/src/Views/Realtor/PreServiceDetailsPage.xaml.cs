/*
 * Builds a details page for one JSON pre-service record by loading its layout, setting the
 * releases item template, then assigning a view model built from that record.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class PreServiceDetailsPage : BasePage
    {
        public PreServiceDetailsPage(JObject preService)
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which assigns the named ReleasesCollection element;
            // before that call the field is still null.
            BindableLayout.SetItemTemplate(ReleasesCollection, CreateReleaseTemplate());

            ViewModel = new PreServiceDetailsViewModel(preService);
        }
    }
}
