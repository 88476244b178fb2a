using CommunityToolkit.Mvvm.ComponentModel;

namespace SysaVo.ViewModels.User
{
    /// <summary>
    /// Holds the two phone fields the form binds; the form sends nothing yet.
    /// </summary>
    public partial class CreateUserViewModel : BaseViewModel
    {
        [ObservableProperty]
        string phoneNumber;

        [ObservableProperty]
        string phoneNumber5;

        public CreateUserViewModel()
        {
        }
    }
}
