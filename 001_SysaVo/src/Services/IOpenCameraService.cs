/*
 * Contract with a single synchronous OpenCamera call that returns nothing.
 */
namespace SysaVo.Services
{
    public interface IOpenCameraService
    {
        public void OpenCamera();
    }
}
