/*
 * Builds the page's XAML layout, then binds it to a new InfoUnitsViewModel instance.
 */
using SysaVo.Views;

namespace SysaVo.Views.Realtor
{
	public partial class InfoUnitsPages : BasePage
	{
		public InfoUnitsPages()
		{
			InitializeComponent();

			BindingContext = new ViewModels.Realtor.InfoUnitsViewModel();
		}
	}
}
