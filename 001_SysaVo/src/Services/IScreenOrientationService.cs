/*
 * Contract with paired calls that enable and disable rotation.
 */
namespace SysaVo.Services
{
    public interface IScreenOrientationService
    {
        void EnableRotation();
        void DisableRotation();
    }
}
