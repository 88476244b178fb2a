/*
 * Builds a medium-sized popup page whose view model is created from the given URL.
 */
namespace SysaVo.Views.Dialog
{
    public partial class ReportPage
    {
        public ReportPage(string url)
        {
            InitializeComponent();
            Size = BasePopup.Medium;
            BindingContext = new ViewModels.Dialog.ReportViewModel(url);
        }
    }
}
