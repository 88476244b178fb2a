/*
 * XAML-compiled page deriving from BasePage; its constructor builds the controls declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#nullable enable
namespace SysaVo.Views.Realtor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class KeyReturnDetailsPage : BasePage {
	public KeyReturnDetailsPage() {
		// Named XAML elements are unset until InitializeComponent runs.
		InitializeComponent();
	}
}
