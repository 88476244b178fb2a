/*
 * Creates the XAML page, then binds it to a RealtorHistoryViewModel built from the given JObject.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Realtor
{
	public partial class RealtorHistoryPage : BasePage
    {
		public RealtorHistoryPage(JObject jObject)
        {
			InitializeComponent();

            BindingContext = new RealtorHistoryViewModel(jObject);
        }
    }
}
