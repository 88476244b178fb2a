/*
 * Guest page code-behind that loads its compiled XAML layout, then assigns a new FirstViewModel to
 * the ViewModel property it inherits from BasePage.
 */
using SysaVo.ViewModels.Guest;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Guest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstPage : BasePage
    {
        public FirstPage()
        {
            InitializeComponent();

            ViewModel = new FirstViewModel();
        }
    }
}
