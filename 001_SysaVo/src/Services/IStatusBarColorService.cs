/*
 * Contract that sets the status bar color from a single dark flag.
 */
namespace SysaVo.Services
{
    public interface IStatusBarColorService
    {
        void ChangeStatusBarColor(bool dark);
    }
}
