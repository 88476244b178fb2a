/*
 * Contract returning an int height, with the bottom flag choosing which one.
 */
namespace SysaVo.Services
{
    public interface ISafeAreaService
    {
        int GetHeight(bool bottom);
    }
}
