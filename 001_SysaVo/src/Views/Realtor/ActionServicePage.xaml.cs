/*
 * Builds a compiled XAML page whose bindings resolve against an ActionServiceViewModel made from
 * the service and permissions JSON objects.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels;
using SysaVo.ViewModels.Realtor;
using SysaVo.Controls;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionServicePage : BasePage
    {
        public ActionServicePage(JObject service, JObject permissions)
        {
            InitializeComponent();
            // The page passes both JSON objects straight to the view model and reads neither
            // itself.
            this.BindingContext = new ActionServiceViewModel(service, permissions);
        }
    }
}
