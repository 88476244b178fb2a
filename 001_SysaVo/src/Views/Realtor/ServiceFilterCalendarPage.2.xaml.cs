/*
 * Constructs this BasePage and loads its layout from XAML that is compiled at build time.
 */
using SysaVo.Controls;
using SysaVo.Helpers;
using SysaVo.Models;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceFilterCalendarPage : BasePage
    {
        public ServiceFilterCalendarPage()
        {
            // Creates the elements declared in XAML, which stay null until this call runs.
            InitializeComponent();
        }
    }
}
