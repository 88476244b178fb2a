/*
 * Loads the page's compiled XAML layout and binds it to a new ContactSelectScheduleViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactSelectSchedulePage : BasePage
    {
        public ContactSelectSchedulePage()
        {
            InitializeComponent();
            // Each page instance gets its own fresh view model, so no state carries over between
            // pages.
            BindingContext = new ContactSelectScheduleViewModel();
        }
    }
}
