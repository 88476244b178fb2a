using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor;

public partial class SearchClientsViewModel : BaseViewModel {
    public SearchClientsViewModel() {
    }

    public override void Init() {

    }

    void OnBackCommand() {
        Application.Current.MainPage.Navigation.PopAsync();
    }

    /// <summary>
    /// The toolkit generates a bindable CreateClientCommand from this method, so renaming the
    /// method renames the command the view binds to.
    /// </summary>
    [RelayCommand]
    async Task CreateClient() {
        await RunNavTaskAsync(async () => {
            await Shell.Current.Navigation.PushAsync(new Views.User.CreateUserPage());
        });
    }
}
