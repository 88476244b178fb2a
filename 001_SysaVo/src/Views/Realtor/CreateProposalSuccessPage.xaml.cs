/*
 * Xamarin.Forms page that builds its compiled XAML layout and binds it to a new
 * CreateProposalSuccessViewModel.
 */
using SysaVo.ViewModels.Realtor;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateProposalSuccessPage : BasePage
    {
        public CreateProposalSuccessPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so no view-model state is shared
            // between instances of this page.
            BindingContext = new CreateProposalSuccessViewModel();
        }
    }
}
