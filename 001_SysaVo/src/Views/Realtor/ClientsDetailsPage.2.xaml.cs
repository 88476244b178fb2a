/*
 * Sets up a page that, once its XAML loads, makes the back arrow pop the navigation stack and
 * calls ConnectedForE0 on the shared status bar notification instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Views.SendingMessages;
using SysaVo.Core.StatusBar;

namespace SysaVo.Views.Realtor {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientsDetailsPage : BasePage {

        public ClientsDetailsPage () {
            InitializeComponent ();

            // This must follow InitializeComponent, which creates ArrowBack from the XAML.
            ArrowBack.Clicked += ArrowBackClick;
            StatusBarNotification.Instance.ConnectedForE0 ();
        }

        async void ArrowBackClick( object sender, System.EventArgs e ) {
            // Removes this page from the stack to return to the previous one.
            await Navigation.PopAsync ();
        }
    }
}
