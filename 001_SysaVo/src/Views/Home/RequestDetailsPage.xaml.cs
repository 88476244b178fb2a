/*
 * Displays one Log's details by loading the compiled XAML layout and binding it to a view model
 * built from that log.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RequestDetailsPage : BasePage
{
    public RequestDetailsPage(Log log)
    {
        InitializeComponent();
        // Each page instance gets its own view model, so the XAML bindings read only the log
        // passed in.
        BindingContext = new RequestDetailsViewModel(log);
    }
}
}
