/*
 * Takes a photo with the system camera and returns it as a Media object holding a JPEG
 * re-encoding. The picture is read from its file and rotated by its EXIF orientation tag. It is
 * then compressed at quality 90 and saved under a new GUID name in the cache folder. Its bytes are
 * kept both as Base64 text and as an ImageSource. A cancelled capture or any failure yields null.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Media;
using System.IO;

#region XamarinEssentials
using Xamarin.Essentials;
#endregion

using Xamarin.Forms;
using SysaVo.Services;
using SysaVo.Models;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.MediaPickerService))]
namespace SysaVo.Droid.Services
{
    class MediaPickerService : IMediaPickerService
    {
        public async Task<Media> CapturePhotoAsync(MediaPickerOptions options)
        {
            try
            {
                // MediaPicker returns null when the user cancels the capture.
                FileResult photo = await MediaPicker.CapturePhotoAsync();

                if (photo != null)
                {
                    // This path uses the photo's own name in the cache folder and is only recorded
                    // as FileUri; the converted image is written under jpgFilename.
                    string newFile = System.IO.Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                    var fileStream = await photo.OpenReadAsync();
                    // An empty name throws here, and the catch below turns it into a null result.
                    CheckFilenameSpecified(photo.FileName);
                    string jpgFilename = System.IO.Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid()}.jpg");
                    // Get EXIF orientation information
                    var imageOrientation = GetImageOrientation(photo.FullPath);
                    byte[] bytes;
                    using (var stream = File.OpenRead(photo.FullPath))
                    using (var jpegStream = File.OpenWrite(jpgFilename))
                    {
                        // The returned stream starts at position 0, so the copy begins with the
                        // first byte; afterwards it sits at the end, hence the reset before
                        // reading it into bytes.
                        var dataStream = await InternalConvertToJpegAsync(stream, 0.9, imageOrientation);
                        await dataStream.CopyToAsync(jpegStream);
                        bytes = new byte[dataStream.Length];
                        dataStream.Position = 0;
                        await dataStream.ReadAsync(bytes, 0, (int)dataStream.Length);
                    }
                    // Each call of the factory wraps the same bytes in a new MemoryStream, so the
                    // image can be loaded more than once.
                    ImageSource imgSource = ImageSource.FromStream(() =>
                    {
                        return new MemoryStream(bytes);
                    });

                    string base64 = Convert.ToBase64String(bytes);
                    string[] temp = photo.FileName.ToString().Split('.');
                    // Index ^1 takes the text after the last dot, e.g. "IMG_01.jpg" gives "jpg"; a
                    // name without a dot yields the whole name.
                    string extension = temp[^1];

                    Media media = new Media()
                    {
                        FileUri = newFile,
                        Stream = base64,
                        FileName = photo.FileName,
                        Extension = extension,
                        ImageSource = imgSource
                    };

                    return media;
                }

                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Rotates the decoded bitmap by the angle chosen from the orientation, then compresses it
        /// to JPEG into a new MemoryStream rewound to 0. FlipHorizontal, Normal and unmatched
        /// values leave the matrix as identity.
        /// </summary>
        private async Task<Stream> InternalConvertToJpegAsync(Stream stream, double quality, ImageOrientation orientation)
        {
            using (var matrix = new Matrix())
            {
                /* Transformar antes por outros add-on distorcem a qualidade, ex: Effects */
                switch (orientation)
                {
                    case ImageOrientation.FlipVertical:
                        matrix.PreRotate(180);
                        break;
                    case ImageOrientation.Transpose:
                        matrix.PreRotate(90);
                        break;
                    case ImageOrientation.Rotate90:
                        matrix.PreRotate(90);
                        break;
                    case ImageOrientation.Transverse:
                        matrix.PreRotate(-90);
                        break;
                    case ImageOrientation.Rotate270:
                        matrix.PreRotate(-90);
                        break;
                    case ImageOrientation.Normal:
                        break;
                    case ImageOrientation.FlipHorizontal:
                        break;
                    case ImageOrientation.Rotate180:
                        matrix.PreRotate(180);
                        break;
                    default:
                        break;
                }

                // Rewinds the source so decoding starts at the first byte; the stream must be
                // seekable.
                stream.Position = 0;
                var sourceBitmap = await BitmapFactory.DecodeStreamAsync(stream);
                // The last argument turns on filtering so rotated pixels are smoothed.
                var rotatedBitmap = Bitmap.CreateBitmap(sourceBitmap, 0, 0, sourceBitmap.Width, sourceBitmap.Height, matrix, true);
                var outStream = new MemoryStream();
                // Quality 0.9 becomes 90 on Android's 0–100 JPEG scale.
                int q = (int)(quality * 100);
                await rotatedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, q, outStream);
                outStream.Position = 0;
                return await Task.FromResult(outStream);
            }
        }

        private ImageOrientation GetImageOrientation(string filename)
        {
            var exifInterface = new ExifInterface(filename);
            var orientation = exifInterface.GetAttribute(ExifInterface.TagOrientation);           
            // The EXIF tag is numeric text, which Enum.Parse maps to the enum member with that
            // value; a missing tag gives Undefined.
            ImageOrientation result = string.IsNullOrEmpty(orientation)
                ? ImageOrientation.Undefined
                : (ImageOrientation)Enum.Parse(typeof(ImageOrientation), orientation);
            exifInterface.Dispose();
            return result;
        }

        private static void CheckFilenameSpecified(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename), "The filename must be specified");
        }
    }
}
