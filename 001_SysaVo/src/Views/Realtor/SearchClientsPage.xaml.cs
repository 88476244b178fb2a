/*
 * Shows a page bound to a SearchClientsViewModel, which receives the optional callback for a
 * chosen client's JObject.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
	public partial class SearchClientsPage : BasePage
    {
		/// <summary>
		/// The callback defaults to null and is passed to the view model unchanged.
		/// </summary>
		public SearchClientsPage (System.Action<Newtonsoft.Json.Linq.JObject> clientSelected = null)
		{
			InitializeComponent ();
			BindingContext = new SearchClientsViewModel(clientSelected);
		}
	}
}
