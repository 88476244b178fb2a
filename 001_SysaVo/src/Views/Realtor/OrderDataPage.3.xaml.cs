using SysaVo.Models;
using SysaVo.Popups.Realtor;
using SysaVo.Services;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SysaVo.OrderResponse;

namespace SysaVo.Views.Realtor;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OrderDataPage : BasePage
{
    
}
