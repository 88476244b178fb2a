/*
 * Shows order data for a service: the view model is built from the service JSON and client flag,
 * and a bottom spacer grows while either range entry has focus.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderDataPage : BasePage
	{
		public OrderDataPage(JObject service, bool isClient = false)
		{
			// Must run before the handlers are attached, because it creates StartRange, EndRange
			// and BoxBottom.
			InitializeComponent();

			BindingContext = new OrderDataViewModel(service, isClient);            
            
			StartRange.Focused += OnEntryFocused;
			StartRange.Unfocused += OnEntryUnfocused;

			EndRange.Focused += OnEntryFocused;
			EndRange.Unfocused += OnEntryUnfocused;
        }

        void OnEntryFocused(object sender, FocusEventArgs e)
		{
			// Adds the tab bar height to the safe area; unfocusing drops it again.
			BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
		}

		void OnEntryUnfocused(object sender, FocusEventArgs e)
		{
			BoxBottom.HeightRequest = AppShell.BottomSafeArea;
		}
    }
}
