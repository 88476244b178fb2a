/*
 * Builds the page, whose layout InitializeComponent loads from the XAML file named in the
 * attribute.
 */
using SysaVo.Services;

using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfChart.XForms;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlFilePath("Views/Realtor/ClientsPage.xaml")]
    public partial class ClientsPage : BasePage
    {
        public ClientsPage()
        {
            // Gives the page an empty resource dictionary before the XAML loads.
            this.Resources = new ResourceDictionary();
            InitializeComponent();
        }
    }
}
