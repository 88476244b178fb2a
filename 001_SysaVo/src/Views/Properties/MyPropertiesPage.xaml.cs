/*
 * Builds the page's XAML layout, then binds it to a view model created from the given profile
 * number.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SysaVo.ViewModels.Properties;


namespace SysaVo.Views.Properties
{
    public partial class MyPropertiesPage : BasePage
    {
        public MyPropertiesPage(int profile)
        {
            InitializeComponent();

            // The profile value passes straight through to the view model, which the XAML bindings
            // then read.
            BindingContext = new MyPropertiesViewModel(profile);
        }
    }
}
