namespace SysaVo.ViewModels.User
{
    /// <summary>
    /// Adds nothing beyond the shared commands, session state and display values.
    /// </summary>
    public class CreateUserViewModel : BaseViewModel
    {
        public CreateUserViewModel()
        {
        }
    }
}
