/*
 * Code-behind for a XAML page deriving from BasePage; it only loads its markup.
 */
using SysaVo.Services;
using SysaVo.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor;

public partial class KeyReturnPage : BasePage
{
    /// <summary>
    /// InitializeComponent builds the XAML-declared controls; without it the page shows none of
    /// them.
    /// </summary>
    public KeyReturnPage() => InitializeComponent();
}
