// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// Permissions: the user of this device has granted every one the app asks for.

using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        /// <summary>Nothing has been refused, so there is nothing to explain.</summary>
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission
        {
            return false;
        }

        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}
