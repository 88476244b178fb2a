/*
 * Builds the order data page from its XAML layout and hides the navigation bar.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using NativeMedia;
using FFImageLoading.Forms;

namespace SysaVo.Views.Realtor
{
    [XamlFilePath("Views/Realtor/OrderDataPage.xaml")]
    public partial class OrderDataPage : BasePage
    {
        public OrderDataPage()
        {
            InitializeComponent();
            // This attached property only takes effect when the page sits inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
