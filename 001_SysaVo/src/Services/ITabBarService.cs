/*
 * Contract returning the tab bar height as an int.
 */
namespace SysaVo.Services
{
    public interface ITabBarService
    {
        int GetHeight();
    }
}
