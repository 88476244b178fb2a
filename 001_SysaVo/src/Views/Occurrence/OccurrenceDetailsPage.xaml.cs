/*
 * Builds the occurrence details page and gives it a view model created from the supplied JSON
 * object.
 */
using SysaVo.ViewModels.Occurrence;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Occurrence
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OccurrenceDetailsPage : BasePage
	{
		/// <summary>
		/// The page never reads jObject itself and hands it straight to the view model.
		/// </summary>
		public OccurrenceDetailsPage(JObject jObject)
		{
			InitializeComponent();

			ViewModel = new OccurrenceDetailsViewModel(jObject);

		}
	}
}
