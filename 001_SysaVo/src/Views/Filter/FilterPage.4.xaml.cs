/*
 * Loads the page's XAML layout, then binds it to a view model that receives this page.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.UI.Views;

namespace SysaVo.Views.Filter
{
    public partial class FilterPage : BasePage
    {
        public FilterPage ()
        {
            InitializeComponent ();
            // Set after InitializeComponent, so the XAML-declared bindings resolve against this
            // view model.
            BindingContext = new ViewModels.FilterPageVM(this);
        }
    }
}
