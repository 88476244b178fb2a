/*
 * Code-behind for a compiled XAML page derived from BasePage; its constructor loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.ApiMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApiMapBase : BasePage
    {
        public ApiMapBase()
        {
            InitializeComponent();
        }
    }
}
