using Xamarin.CommunityToolkit.Helpers;
using SysaVo.Controls;
using SysaVo.Helpers;
using SysaVo.Models;
using SysaVo.Views.Realtor;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class OrderDataPage : BasePage
    {
    }
}
