/*
 * Builds the page's XAML-defined layout, then gives it a new contact card view model.
 */
using SysaVo.ViewModels.Realtor;
namespace SysaVo.Views.Realtor
{
    public partial class ContactCardPage : BasePage
    {
        public ContactCardPage()
        {
            InitializeComponent();

            ViewModel = new ContactCardViewModel();
        }
    }
}
