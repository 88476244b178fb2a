/*
 * Xamarin.Forms page on BasePage, with its layout from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        public HomePage()
        {
            // Creates the XAML-defined elements before anything uses them.
            InitializeComponent();
        }
    }
}
