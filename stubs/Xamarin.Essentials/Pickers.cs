// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// The camera, the photo gallery and the file picker: the host answers with file paths through
// Platform.PickFile.

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>A file on the device, read from its path.</summary>
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class MediaPickerOptions
    {
    }

    /// <summary>Both return null when the user cancels.</summary>
    public static class MediaPicker
    {
        public static async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var paths = await Platform.AskForFiles("Câmera");
            return paths == null ? null : new FileResult(paths[0]);
        }

        public static async Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            var paths = await Platform.AskForFiles("Foto");
            return paths == null ? null : new FileResult(paths[0]);
        }
    }

    public class PickOptions
    {
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Images = new FilePickerFileType();
    }

    /// <summary>Both return null when the user cancels.</summary>
    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync(PickOptions options = null)
        {
            var paths = await Platform.AskForFiles(IsImages(options) ? "Imagem" : "Arquivo");
            return paths == null ? null : new FileResult(paths[0]);
        }

        public static async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var paths = await Platform.AskForFiles(IsImages(options) ? "Imagens" : "Arquivos");
            return paths?.Select(p => new FileResult(p)).ToList();
        }

        private static bool IsImages(PickOptions options)
        {
            return options?.FileTypes == FilePickerFileType.Images;
        }
    }
}
