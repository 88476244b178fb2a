/*
 * Loads the page's XAML, gives the sign list its item template, then binds a new view model.
 */
using SysaVo.Services;
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    public partial class RealStateSignPage : BasePage
    {
        public RealStateSignPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates SignsList from the XAML.
            SignsList.ItemTemplate = CreateSignItemTemplate();
            this.BindingContext = new RealStateSignViewModel();
        }
    }
}
