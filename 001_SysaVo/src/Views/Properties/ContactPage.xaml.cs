/*
 * Shows the contact page, using a view model created from the supplied JSON object as its binding
 * context.
 */
using Newtonsoft.Json.Linq;
using SysaVo.ViewModels.Properties;

using Xamarin.Forms;

namespace SysaVo.Views.Properties
{
    public partial class ContactPage : BasePage
    {
        public ContactPage(JObject jObject)
        {
            InitializeComponent();

            BindingContext = new ContactViewModel(jObject);
        }
    }
}
