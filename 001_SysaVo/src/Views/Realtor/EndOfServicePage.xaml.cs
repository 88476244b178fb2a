/*
 * Shows a compiled XAML page whose bindings read from a view model built from the given JSON
 * object and source value.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndOfServicePage : BasePage
    {
        public EndOfServicePage(JObject jObject, SourceEnum sourceEnum)
        {
            InitializeComponent();
            // Each page instance gets its own new view model, so state is not shared between
            // pages.
            BindingContext = new EndOfServiceViewModel(jObject, sourceEnum);
        }
    }
}
