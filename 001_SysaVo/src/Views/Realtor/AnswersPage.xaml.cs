/*
 * Binds the page to a new AnswersViewModel and resizes a bottom spacer box as the search entry
 * gains or loses focus.
 */
using SysaVo.ViewModels;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnswersPage : BasePage
    {
        public AnswersPage()
        {
            InitializeComponent();

            BindingContext = new AnswersViewModel();

            // Subscribed after InitializeComponent, which creates EntrySearch and BoxBottom from
            // the XAML.
            EntrySearch.Focused += OnEntryFocused;
            EntrySearch.Unfocused += OnEntryUnfocused;
        }

        private void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            BoxBottom.HeightRequest = AppShell.BottomSafeArea;
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            // While focused, the spacer adds the tab bar height to the bottom safe area;
            // unfocusing returns it to the safe area alone.
            BoxBottom.HeightRequest = (AppShell.BottomSafeArea + AppShell.TabBarHeight);
        }
    }

}
