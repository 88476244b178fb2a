/*
 * Builds a page from its XAML and binds it to a NoteViewModel made from the JObject passed in.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Realtor
{
    public partial class NotePage : BasePage
    {
        public NotePage(JObject service)
        {
            InitializeComponent();
            BindingContext = new NoteViewModel(service);
        }
    }
}
