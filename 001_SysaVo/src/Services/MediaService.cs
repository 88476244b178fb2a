/*
 * Gets photos and files from the camera, the gallery and the file picker, and turns each one into
 * a Models.Media whose Stream holds the content as a Base64 string. Every public capture or pick
 * method first awaits a CheckAndRequest permission helper, outside its try block. It returns null
 * when the status is anything but Granted. Inside the try, the picked item is read fully into a
 * byte array, encoded, and given an extension taken from its file name. Any exception there goes
 * to ErrorService.CrashesTrackError, and the caller gets null instead of the exception.
 */
using SysaVo.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.Services
{
    public static class MediaService
    {
        /// <summary>
        /// Captures a photo through the platform IMediaPickerService resolved from
        /// DependencyService and returns its Media unchanged. Unlike TakePicture, it builds no
        /// Base64 content, cache copy or ImageSource here.
        /// </summary>
        public static async Task<Models.Media> TakePictureCustom()
        {
            var status = await CheckAndRequestCameraPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    var media = await DependencyService.Get<IMediaPickerService>().CapturePhotoAsync(new MediaPickerOptions());

                    if (media != null)
                    {
                        return media;
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.TakePicture", nameof(TakePicture), "");
                return null;
            }
        }
        /// <summary>
        /// Takes a photo with MediaPicker, copies it into the app cache directory under the photo's
        /// own file name, and returns a Media carrying that path, the Base64 content, the extension
        /// and an ImageSource. The photo is opened three times: for the cache copy, for the bytes
        /// and for the ImageSource, because each read consumes its stream.
        /// </summary>
        public static async Task<Models.Media> TakePicture()
        {
            // Awaited before the try, so an exception from the permission helper reaches the
            // caller instead of being logged.
            var status = await CheckAndRequestCameraPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    // A null result, meaning no photo was produced, makes the method return null.
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo != null)
                    {
                        //save the file into local storage
                        var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                        // The cache path reuses the photo's file name, so two photos with the same
                        // name write to the same cache file.
                        using (var stream = await photo.OpenReadAsync())
                        using (var newStream = File.OpenWrite(newFile))
                            await stream.CopyToAsync(newStream);

                        byte[] bytes;
                        using (var stream = await photo.OpenReadAsync())
                        {
                            // The whole stream is read into memory, which also limits this to
                            // files under 2 GB.
                            bytes = await ReadAllBytesAsync(stream);
                        }

                        // Base64 enlarges the data by a third: a 3,000-byte photo becomes a
                        // 4,000-character string.
                        var streamString = Convert.ToBase64String(bytes);
                        // This stream is opened here and not disposed. The lambda below hands this
                        // same instance to the ImageSource each time it is invoked.
                        var imageStream = await photo.OpenReadAsync();
                        var imageSource = ImageSource.FromStream(() => imageStream);
                        // The extension is the text after the last dot: "IMG_1.jpg" gives "jpg",
                        // "a.tar.gz" gives "gz", and a name with no dot gives the whole name.
                        var parts = photo.FileName.ToString().Split('.');
                        var extension = parts[parts.Length - 1];

                        var media = new Models.Media
                        {
                            FileUri = newFile,
                            Stream = streamString,
                            FileName = photo.FileName,
                            Extension = extension,
                            ImageSource = imageSource
                        };

                        return media;
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.TakePicture", nameof(TakePicture), "");
                return null;
            }
        }

        /// <summary>
        /// Picks an existing photo from the gallery after the storage-read permission check and
        /// builds a Media as TakePicture does, with Base64 content, extension and ImageSource. It
        /// returns null when permission is missing, when nothing is picked, or after a logged
        /// exception. All three paths fall through to the final return.
        /// </summary>
        public static async Task<Models.Media> SelectPicture()
        {
            var status = await CheckAndRequestStorageReadPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    var photo = await MediaPicker.PickPhotoAsync();
                    if (photo != null)
                    {
                        // Only the path is computed and stored as FileUri; this method writes
                        // nothing to it.
                        var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                        byte[] bytes;
                        using (var stream = await photo.OpenReadAsync())
                        {
                            bytes = await ReadAllBytesAsync(stream);
                        }
                        var streamString = Convert.ToBase64String(bytes);
                        var imageStream = await photo.OpenReadAsync();
                        var imageSource = ImageSource.FromStream(() => imageStream);
                        var parts = photo.FileName.ToString().Split('.');
                        var extension = parts[parts.Length - 1];
                        
                        var media = new Models.Media
                        {
                            FileName = photo.FileName,
                            Extension = extension,
                            FileUri = newFile,
                            Stream = streamString,
                            ImageSource = imageSource
                        };

                        return media;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.SelectPicture", nameof(SelectPicture), "");
            }
            return null;
        }

        /// <summary>
        /// Lets the user pick several files through FilePicker, limited to image types, after the
        /// Photos permission check. It returns one Media per file in the order the picker yields
        /// them. An exception on any file discards the whole list, so the error is logged and null
        /// is returned.
        /// </summary>
        public static async Task<List<Models.Media>> SelectMultiplePictures()
        {
            var status = await CheckAndRequestPhotosPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    var options = new PickOptions
                    {
                        FileTypes = FilePickerFileType.Images
                    };
                    var results = await FilePicker.PickMultipleAsync(options);

                    if (results != null)
                    {
                        List<Models.Media> mediaList = new List<Models.Media>();

                        foreach (var result in results)
                        {
                            var newFile = Path.Combine(FileSystem.CacheDirectory, result.FileName);

                            byte[] bytes;
                            using (var stream = await result.OpenReadAsync())
                            {
                                // The buffer is sized from stream.Length, which requires a stream
                                // that reports its length, and the int cast limits it to
                                // int.MaxValue bytes. A single ReadAsync call then reads into it.
                                bytes = new byte[stream.Length];
                                await stream.ReadAsync(bytes, 0, (int)stream.Length);
                            }

                            var streamString = Convert.ToBase64String(bytes);
                            var imageStream = await result.OpenReadAsync();
                            var imageSource = ImageSource.FromStream(() => imageStream);
                            var parts = result.FileName.ToString().Split('.');
                            var extension = parts[parts.Length - 1];

                            var media = new Models.Media
                            {
                                FileName = result.FileName,
                                Extension = extension,
                                FileUri = newFile,
                                Stream = streamString,
                                ImageSource = imageSource
                            };

                            mediaList.Add(media);
                        }
                        return mediaList;
                    }
                }
                // Reached when permission is not granted or the picker returns null.
                return null;
            }
            catch (Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.SelectMultiplePictures", nameof(SelectMultiplePictures), "");
                return null;
            }
        }
        /// <summary>
        /// Picks any single file after the storage-read check and returns only its name, extension
        /// and Base64 content. FileUri and ImageSource are left unset.
        /// </summary>
        public static async Task<Models.Media> SelectFile()
        {
            var status = await CheckAndRequestStorageReadPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    var result = await FilePicker.PickAsync();
                    if (result != null)
                    {
                        //save the file into Base64String
                        byte[] bytes;
                        using (var stream = await result.OpenReadAsync())
                        {
                            bytes = await ReadAllBytesAsync(stream);
                        }
                        var streamString = Convert.ToBase64String(bytes);
                        var parts = result.FileName.ToString().Split('.');
                        var extension = parts[parts.Length - 1];

                        var media = new Models.Media
                        {
                            FileName = result.FileName,
                            Extension = extension,
                            Stream = streamString
                        };
                        return media;
                    }
                }
            }
            catch(Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.SelectFile", nameof(SelectFile), "");
            }
            return null;
        }

        /// <summary>
        /// Multi-file version of SelectFile. Each picked file becomes a Media with name, extension
        /// and Base64 content, added in the picker's order. Denied permission or a null picker
        /// result returns null. An exception on any file is logged and null is returned, which
        /// drops files already read.
        /// </summary>
        public static async Task<List<Models.Media>> SelectMultipleFiles()
        {
            var status = await CheckAndRequestStorageReadPermission();

            try
            {
                if (status == PermissionStatus.Granted)
                {
                    var results = await FilePicker.PickMultipleAsync();

                    if (results != null)
                    {
                        List<Models.Media> mediaList = new List<Models.Media>();

                        foreach (var result in results)
                        {
                            //save the file into Base64String
                            byte[] bytes;
                            using (var stream = await result.OpenReadAsync())
                            {
                                bytes = new byte[stream.Length];
                                await stream.ReadAsync(bytes, 0, (int)stream.Length);
                            }

                            var streamString = Convert.ToBase64String(bytes);
                            var parts = result.FileName.ToString().Split('.');
                            var extension = parts[parts.Length - 1];
                            
                            var media = new Models.Media
                            {
                                FileName = result.FileName,
                                Extension = extension,
                                Stream = streamString
                            };
                            mediaList.Add(media);
                        }
                        return mediaList;
                    }
                }
                return null;
            }
            catch(Exception ex)
            {
                ErrorService.CrashesTrackError(ex, "MediaService.SelectMultipleFiles", nameof(SelectMultipleFiles), "");
                return null;
            }
        }

        /// <summary>
        /// Returns Granted at once if it is already granted. On iOS, a Denied status is returned
        /// without asking again. On other platforms, and for other statuses such as Unknown, the
        /// system prompt is shown and its result is returned.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status == PermissionStatus.Granted) return status;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Camera>())
            {
                
            }

            status = await Permissions.RequestAsync<Permissions.Camera>();
            return status;
        }

        /// <summary>
        /// Differs from the other helpers: on iOS a Denied status still leads to RequestAsync. So
        /// every status other than Granted ends in a request, and the new status is returned.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestPhotosPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            if (status == PermissionStatus.Granted) return status;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.Photos>())
            {
                
            }

            status = await Permissions.RequestAsync<Permissions.Photos>();
            return status;
        }

        /// <summary>
        /// Same flow as the camera helper, applied to StorageRead. SelectPicture, SelectFile and
        /// SelectMultipleFiles depend on it.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestStorageReadPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (status == PermissionStatus.Granted) return status;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageRead>())
            {
                
            }

            status = await Permissions.RequestAsync<Permissions.StorageRead>();
            return status;
        }

        /// <summary>
        /// Same flow as the camera helper, applied to StorageWrite.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestStorageWritePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted) return status;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
                
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            return status;
        }

        /// <summary>
        /// Copies the whole stream into a MemoryStream, then ToArray returns a new array, so the
        /// data is briefly held twice. An empty stream gives an empty array.
        /// </summary>
        private static async Task<byte[]> ReadAllBytesAsync(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
