/*
 * Downloads an image by URL and stores it in the public Pictures folder under a subfolder named by
 * ApiMap.Name, returning whether it was written. On Android 10 (Q) and later the file is inserted
 * through MediaStore; earlier versions write the bytes directly to the file system.
 */
using System;
using System.IO;
using System.Net;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.DownloaderService))]
namespace SysaVo.Droid.Services
{
    class DownloaderService : IDownloaderService
    {
        public bool SavePictureToGallery(string url, string filename)
        {
            // DownloadImage returns null on any failure, so a failed or empty download returns
            // false before anything is created.
            byte[] bytes = DownloadImage(url);

            if (bytes == null || bytes.Length == 0)
                return false;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                var contentValues = new ContentValues();

                contentValues.Put(MediaStore.IMediaColumns.DisplayName, filename + ".jpg"); // JPEG nao, usar sempre jpg
                contentValues.Put(MediaStore.IMediaColumns.MimeType, "image/jpeg"); // Somente Jpeg e não JPG
                // RelativePath places the entry in Pictures/<ApiMap.Name> without needing a file
                // system path.
                contentValues.Put(MediaStore.IMediaColumns.RelativePath, $"{Android.OS.Environment.DirectoryPictures}/{ApiMap.Name}");


                try
                {
                    // Insert creates the MediaStore entry and returns its content URI; the bytes
                    // are then written through a stream opened on that URI.
                    Android.Net.Uri imageUri = MainActivity.Instance.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
                    Stream stre = MainActivity.Instance.ContentResolver.OpenOutputStream(imageUri);
                    stre.Write(bytes, 0, bytes.Length);
                    stre.Flush();
                    stre.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }

                contentValues.Put(MediaStore.IMediaColumns.IsPending, 1);
            }
            else
            {
                try
                {
                    var directory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                    // Mkdirs creates the subfolder and any missing parents, and leaves an existing
                    // folder as it is.
                    var dir = new Java.IO.File(directory + "/" + ApiMap.Name);
                    dir.Mkdirs();
                    // This branch names the file .jpeg while the MediaStore branch uses .jpg.
                    string filepath = System.IO.Path.Combine($"{dir}/", filename + ".jpeg");
                    System.IO.File.WriteAllBytes(filepath, bytes);
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            // Reached only after a caught exception in either branch.
            return false;
        }

        private byte[] DownloadImage(string url)
        {
            try
            {
                WebClient webClient = new WebClient();
                byte[] bytes = webClient.DownloadData(url);

                return bytes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return null;
        }
    }
}
