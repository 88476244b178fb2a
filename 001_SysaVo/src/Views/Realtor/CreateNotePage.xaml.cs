/*
 * Shows a note-writing page bound to a view model built from the given JSON object, and resizes a
 * bottom spacer box as the text entry gains or loses focus.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNotePage : BasePage
    {
        public CreateNotePage(Newtonsoft.Json.Linq.JObject service)
        {
            InitializeComponent();            
            BindingContext = new CreateNoteViewModel(service);
            EntryText.Focused += OnEntryFocused;
            EntryText.Unfocused += OnEntryUnfocused;
        }

        void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            BoxBottom.HeightRequest = AppShell.BottomSafeArea;
        }

        void OnEntryFocused(object sender, FocusEventArgs e)
        {
            // While the entry has focus, the spacer adds the tab bar height on top of the bottom
            // safe area; losing focus resets it to the safe area alone.
            BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
        }
    }
}
