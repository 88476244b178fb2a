using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class CreateVisitViewModel : BaseViewModel
    {
        public CreateVisitViewModel()
        {
        }

        [RelayCommand]
        private async Task Visit()
        {
            // The success page is opened through RunNavTaskAsync, the same wrapper the other
            // screens use for navigation.
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new CreateVisitSuccessPage());
            });
        }
    }
}
