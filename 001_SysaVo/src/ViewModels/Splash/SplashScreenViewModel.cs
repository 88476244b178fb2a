namespace SysaVo.ViewModels.Splash
{
    /// <summary>
    /// The splash page shows nothing of its own; the start-up work is done by FirstPage.
    /// </summary>
    public class SplashScreenViewModel : BaseViewModel
    {
    }
}
