/*
 * Contract that captures a photo using Xamarin.Essentials options and asynchronously yields a
 * Media model.
 */
using System.Threading.Tasks;
using SysaVo.Models;
using Xamarin.Essentials;

namespace SysaVo.Services
{
    public interface IMediaPickerService
    {
        Task<Media> CapturePhotoAsync(MediaPickerOptions options);
    }
}
