/*
 * Builds the guest intro page from its XAML and binds a new IntroViewModel.
 */
using SysaVo.ViewModels.Guest;

namespace SysaVo.Views.Guest
{
	
	public partial class IntroPage : BasePage
	{
		public IntroPage ()
		{
			InitializeComponent();

			BindingContext = new IntroViewModel();
		}
	}
}
