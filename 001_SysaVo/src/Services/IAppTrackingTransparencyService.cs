/*
 * Contract to read and request a permission status, typed as Xamarin.Essentials PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SysaVo.Services
{
    public interface IAppTrackingTransparencyService
    {
        Task<PermissionStatus> CheckStatusAsync();

        /// <summary>
        /// The status reaches the caller only through the callback; the returned Task carries no
        /// value.
        /// </summary>
        Task RequestAsync(System.Action<PermissionStatus> completionAction);
    }
}
