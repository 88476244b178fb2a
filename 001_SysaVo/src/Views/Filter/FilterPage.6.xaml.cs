using SysaVo.Services;
using SysaVo.ViewModels.Filter;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Filter
{
    public partial class FilterPage : BasePage
    {
    }
}
