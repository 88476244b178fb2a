/*
 * Loads the page's XAML components, then assigns a view model built from the optional contract and
 * profile.
 */
using SysaVo.ViewModels.Occurrence;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Occurrence
{
	public partial class OccurrencePage : BasePage
	{
		public OccurrencePage (JObject contract = null, int profile = 5)
		{
			InitializeComponent ();

			ViewModel = new OccurrenceViewModel (contract, profile);
		}
	}
}
