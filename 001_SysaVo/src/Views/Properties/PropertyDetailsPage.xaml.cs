using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PropertyDetailsPage : BasePage {
	}
}
