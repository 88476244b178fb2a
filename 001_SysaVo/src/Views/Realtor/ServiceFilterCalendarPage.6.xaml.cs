using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Models;
using SysaVo.ViewModels;
using SysaVo.Utility;
using Syncfusion.SfCalendar.XForms;
using Xamarin.CommunityToolkit.UI.Views;
namespace SysaVo.Views.Realtor
{
    public partial class ServiceFilterCalendarPage : BasePage
    {
    }
}
