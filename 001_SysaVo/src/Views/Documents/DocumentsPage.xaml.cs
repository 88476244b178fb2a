/*
 * Builds the page's UI, then binds it to a view model made from the given JSON and profile.
 */
using SysaVo.ViewModels.Documents;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Documents
{
	public partial class DocumentsPage : BasePage
	{
		public DocumentsPage(JObject jObject, int profile)
		{
			InitializeComponent();

			BindingContext = new DocumentsViewModel(jObject, profile);
		}
	}
}
