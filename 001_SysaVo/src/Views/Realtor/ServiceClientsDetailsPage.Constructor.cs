using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.SfCarousel.XForms;
using SysaVo.Services;
using SysaVo.Models;
using SysaVo.Views;
using SysaVo.Controls;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceClientsDetailsPage : BasePage
    {
        private ImageButton ArrowBack;

        /// <summary>
        /// The constructor takes no arguments and does nothing beyond InitializeComponent, so all
        /// page setup lives there.
        /// </summary>
        public ServiceClientsDetailsPage()
        {
            InitializeComponent();
        }
    }
}
