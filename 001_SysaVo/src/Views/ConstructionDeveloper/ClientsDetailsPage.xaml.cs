/*
 * Shows details for one client: loads the compiled XAML layout, then sets ViewModel to a
 * ClientsDetailsViewModel built from the passed JSON client object.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.ConstructionDeveloper;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ClientsDetailsPage : BasePage
{
	public ClientsDetailsPage(Newtonsoft.Json.Linq.JObject client)
	{
		InitializeComponent();
        ViewModel = new ClientsDetailsViewModel(client);
    }

}
