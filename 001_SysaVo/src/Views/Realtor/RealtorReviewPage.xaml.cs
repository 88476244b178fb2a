/*
 * Builds the page's XAML components, then hands the passed-in JSON review object to a new view
 * model.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Realtor
{
    public partial class RealtorReviewPage : BasePage
    {
        public RealtorReviewPage(JObject review)
        {
            InitializeComponent();
            ViewModel = new RealtorReviewViewModel(review);
        }
    }
}
