/*
 * A menu page that inherits orientation broadcasting and advertisement-pop handling from BasePage,
 * and its own constructor adds no further setup.
 */
using ClassApp;
using FFImageLoading.Forms;
using SysaVo.Class;
using SysaVo.Class.CirclularProgress;
using SysaVo.Views.Company;
using SysaVo.Views.Complaint;
using SysaVo.Views.Document;
using SysaVo.Views.Settings;
using Syncfusion.SfCarousel.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeakReferenceMessenger = CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger;

namespace SysaVo.Views.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : BasePage
	{
		string linked = null;
		bool iscallinganimationTab = false;

		/// <summary>
		/// The implicit base constructor call subscribes this page to "MyAdvertisementPop".
		/// </summary>
		public MenuPage()
		{

		}       
	}
}
