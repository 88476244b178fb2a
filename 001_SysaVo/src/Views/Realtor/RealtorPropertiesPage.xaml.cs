/*
 * Builds the page's XAML layout, then binds it to a new realtor properties view model.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{

    public partial class RealtorPropertiesPage : BasePage
    {

        public RealtorPropertiesPage()
        {
            InitializeComponent();
            this.BindingContext = new RealtorPropertiesViewModel();
        }

    }
}
