using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class CreateProposalPage
    {
        public CreateProposalPage()
		{
			InitializeComponent();
			// Each page instance gets its own new view model for its bindings.
			BindingContext = new ViewModels.Realtor.CreateProposalViewModel();
		}
    }
}
