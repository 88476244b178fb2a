/*
 * Shows a photo list full-screen, starting at a clamped index, and saves photos through
 * IDownloaderService. The download button opens a dialog whose choice comes back as Shell query
 * values: PopupId for the option and PopupSender for the dialog kind. A change of PopupSender
 * triggers the download using the PopupId already set, so the id must arrive first. After
 * handling, PopupSender is cleared so the same dialog can report again.
 */
using System;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.NewBuildings
{
    /// <summary>
    /// Full-screen photo gallery (items with "foto", "descricao" and "descricao_") with a counter
    /// and download of this photo or of all of them.
    /// </summary>
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class NewBuildingGalleryViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray gallery;
        [ObservableProperty]
        private int imageSelectedIndex;
        [ObservableProperty]
        private int itemsCount;
        [ObservableProperty]
        private bool isPortrait = true;
        [ObservableProperty]
        private int popupId = -1;
        [ObservableProperty]
        private string popupSender;

        public Command DownloadImageCommand { get; }

        public NewBuildingGalleryViewModel(JArray gallery, int position = 0)
        {
            Gallery = gallery ?? new JArray();
            ItemsCount = Gallery.Count;
            // An index outside the list starts at the first photo: position 5 with 3 photos, or
            // -1, gives 0.
            ImageSelectedIndex = position >= 0 && position < ItemsCount ? position : 0;

            DownloadImageCommand = new Command(DownloadImage);
        }

        private async void DownloadImage()
        {
            // With no photos the dialog is not opened.
            if (ItemsCount == 0)
            {
                return;
            }

            // The choice comes back through PopupResultId and PopupSender.
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogNavigation((int)DialogListParam.GalleryDownload));
            });
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Only a GalleryDownload result is handled; other senders download nothing.
            if (Enum.TryParse(value, out DialogListParam result) && result == DialogListParam.GalleryDownload)
            {
                switch (PopupId)
                {
                    case (int)DialogGalleryDownloadEnum.Selecionada:
                        Download(ImageSelectedIndex, ImageSelectedIndex);
                        break;

                    case (int)DialogGalleryDownloadEnum.Todas:
                        // All photos: indexes 0 to ItemsCount - 1.
                        Download(0, ItemsCount - 1);
                        break;
                }
            }

            // Resetting lets the same sender trigger this again.
            PopupSender = string.Empty;
        }

        private async void Download(int first, int last)
        {
            var downloader = DependencyService.Get<IDownloaderService>();
            var saved = 0;
            // Also bounded by ItemsCount, so a range past the end stops at the last photo.
            for (int i = first; i <= last && i < ItemsCount; i++)
            {
                var url = $"{Gallery[i]["foto"]}";
                if (string.IsNullOrWhiteSpace(url))
                {
                    continue;
                }

                // The file name is the URL's path without extension, so a path ending
                // /fotos/p1.jpg gives p1 and a query string is ignored; text that is not an
                // absolute URL is used as it stands.
                var fileName = Path.GetFileNameWithoutExtension(Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : url);
                // Without a registered downloader nothing is saved and the count stays 0.
                if (downloader != null && downloader.SavePictureToGallery(url, fileName))
                {
                    saved++;
                }
            }

            // The message depends on the count of saved photos: none, one, or several, e.g. "3
            // fotos salvas na galeria."
            var message = saved == 0 ? "Não foi possível salvar a foto."
                : saved == 1 ? "Foto salva na galeria." : $"{saved} fotos salvas na galeria.";
            await Shell.Current.DisplayAlert("Download", message, "Ok");
        }
    }
}
