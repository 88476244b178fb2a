/*
 * Shows a medium-sized popup whose bindings come from a DialogNavigationViewModel built from the
 * constructor's list parameter, profile (default Fiador) and landlord-visibility flag.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Dialog;
using Xamarin.CommunityToolkit.UI.Views;

namespace SysaVo.Views.Dialog
{
	public partial class DialogNavigation : BasePopup
	{
		public DialogNavigation(int listParam, ProfilesEnum profilesEnum = ProfilesEnum.Fiador, bool showLandlords = true)
		{
			InitializeComponent();
			Size = Medium;
			// Set after InitializeComponent so the XAML-declared elements exist when their
			// bindings resolve against this view model.
			BindingContext = new DialogNavigationViewModel(listParam, profilesEnum, showLandlords);
		}
	}
}
