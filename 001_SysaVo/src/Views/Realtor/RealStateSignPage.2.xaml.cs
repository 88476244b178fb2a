/*
 * Part of a compiled-XAML page built on BasePage that loads its markup when constructed.
 */
using SysaVo.MVVM.Views.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealStateSignPage : BasePage
    {
        public RealStateSignPage()
        {
            InitializeComponent();

            // Any NavigationPage hosting this page hides its navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
