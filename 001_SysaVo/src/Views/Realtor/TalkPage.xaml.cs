/*
 * Builds the page's layout, then binds it to its own new TalkViewModel.
 */
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    public partial class TalkPage : BasePage
    {
        public TalkPage()
        {
            InitializeComponent();
            // Each page instance creates a separate view model instead of sharing one.
            BindingContext = new TalkViewModel();
        }
    }
}
