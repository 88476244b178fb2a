/*
 * Binds the page to an answers view model built from an optional JSON object and resizes a bottom
 * spacer when the text entry gains or loses focus.
 */
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class CreateAndEditAnswersPage : BasePage
{
    public CreateAndEditAnswersPage(JObject jObject = null)
	{
		InitializeComponent ();

        BindingContext = new ViewModels.Realtor.CreateAndEditAnswersViewModel(jObject);

        EntryText.Focused += OnEntryFocused;
        EntryText.Unfocused += OnEntryUnfocused;
    }

    private void OnEntryUnfocused(object sender, FocusEventArgs e)
    {
        BoxBottom.HeightRequest = AppShell.BottomSafeArea;
    }

    private void OnEntryFocused(object sender, FocusEventArgs e)
    {
        // Focus adds the tab bar height to the safe-area spacing; unfocus removes it.
        BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
    }
}
