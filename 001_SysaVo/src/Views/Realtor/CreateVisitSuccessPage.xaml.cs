using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateVisitSuccessPage : BasePage
    {

        /// <summary>
        /// Sole constructor; the page is entirely defined in its XAML counterpart.
        /// </summary>
        public CreateVisitSuccessPage()
        {
            // Loads the compiled XAML layout; must run before any element is accessed.
            InitializeComponent();
        }
    }
}
