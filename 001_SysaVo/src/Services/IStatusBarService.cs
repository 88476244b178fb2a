/*
 * Contract returning the status bar height as an int.
 */
namespace SysaVo.Services
{
    public interface IStatusBarService
    {
        int GetHeight();
    }
}
