/*
 * Contract to save a picture from a URL under a filename, returning a bool.
 */
namespace SysaVo.Services
{
    public interface IDownloaderService
    {
        bool SavePictureToGallery(string url, string filename);
    }
}
