/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientsPage : BasePage
    {
        public ClientsPage()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
