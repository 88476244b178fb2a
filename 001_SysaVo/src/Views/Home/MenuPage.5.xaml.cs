/*
 * Overrides the menu page's navigated-to handling so that it only forwards to the base page.
 */
using SysaVo.Views.Event;
using SysaVo.Views.Personal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : BasePage
	{
		protected override void OnNavigatedTo(NavigatedToEventArgs args)
		{
			// Keeps BasePage's own navigation handling running for this page.
			base.OnNavigatedTo(args);
		}
	}
}
