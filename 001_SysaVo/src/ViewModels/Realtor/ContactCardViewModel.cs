/*
 * Builds the logged-in user's contact card and lets it be shared or another card be scanned. Init
 * puts the user's photo in UserImage and turns the text from VCard into a BMP through
 * QrCodeBitmap, shown as QRCodeImage. ShareCard hides the header with NotSharing, captures the
 * screen to a PNG in the cache folder and hands it to the share sheet. OpenCamera asks a platform
 * camera service to open.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The realtor's contact card: a QR code holding a vCard of the logged-in user, shared as a
    /// screenshot of the card, and the camera to scan someone else's.
    /// </summary>
    public partial class ContactCardViewModel : BaseViewModel
    {
        /// <summary>
        /// False while the screenshot is taken, so the header and buttons stay out of it.
        /// </summary>
        [ObservableProperty]
        private bool notSharing = true;

        [ObservableProperty]
        private ImageSource qRCodeImage;

        [ObservableProperty]
        private string userImage;

        public Command ShareCardCommand { get; }
        public Command OpenCameraCommand { get; }

        public ContactCardViewModel()
        {
            ShareCardCommand = new Command(ShareCard);
            OpenCameraCommand = new Command(OpenCamera);
        }

        public override void Init()
        {
            // Without a user there is no photo and no QR code.
            if (User == null)
                return;
            UserImage = User["foto"]?.ToString();
            var bmp = QrCodeBitmap(VCard());
            // The factory makes a new stream over the same bytes on each call, so the image can be
            // read more than once.
            QRCodeImage = ImageSource.FromStream(() => new MemoryStream(bmp));
        }

        /// <summary>
        /// vCard 3.0 of the user: name, e-mail, phone and the agency as organisation.
        /// </summary>
        public string VCard()
        {
            var card = new StringBuilder();
            card.Append("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            card.Append($"FN:{User["nome"]}\r\n");
            card.Append($"ORG:{ApiMap.Name}\r\n");
            // Falls back to "fone" only when "celular" is absent; a "celular" that is present but
            // empty is judged by GetVisibility and may leave TEL out.
            var phone = User["celular"] ?? User["fone"];
            if (phone.GetVisibility())
                card.Append($"TEL;TYPE=CELL:{phone}\r\n");
            if (User["email"].GetVisibility())
                card.Append($"EMAIL:{User["email"]}\r\n");
            card.Append("END:VCARD");
            return card.ToString();
        }

        /// <summary>
        /// The QR code as a black-on-white 24-bit BMP, one pixel per module.
        /// </summary>
        public static byte[] QrCodeBitmap(string text, int size = 240)
        {
            BitMatrix matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, size, size);
            int width = matrix.Width, height = matrix.Height;
            // Each row is padded to a multiple of 4 bytes: a width of 241 gives 723 bytes, rounded
            // up to 724, while 240 gives 720, already a multiple of 4.
            int rowSize = (width * 3 + 3) & ~3;
            int imageSize = rowSize * height;
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            // File header: the total size is the 54 header bytes (14 file plus 40 info) plus the
            // pixels, followed by a reserved 0 and the offset 54 where the pixels begin.
            writer.Write(54 + imageSize);
            writer.Write(0);
            writer.Write(54);
            // Info header: its own size 40, width, positive height, 1 plane, 24 bits per pixel, no
            // compression, pixel data size, resolution in pixels per metre, then 0 for both
            // palette counts.
            writer.Write(40);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)24);
            writer.Write(0);
            writer.Write(imageSize);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            // One buffer is reused for every row; its padding bytes stay zero because only the
            // first width*3 bytes are ever written.
            var row = new byte[rowSize];
            // BMP rows run bottom to top.
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    // A set module becomes black and a clear one white, with the same byte written
                    // to blue, green and red.
                    byte value = matrix[x, y] ? (byte)0 : (byte)255;
                    row[x * 3] = row[x * 3 + 1] = row[x * 3 + 2] = value;
                }
                writer.Write(row);
            }
            writer.Flush();
            return stream.ToArray();
        }

        private async void ShareCard()
        {
            await RunNavTaskAsync(async () =>
            {
                // Set to false before the capture and back to true in finally, so the header
                // returns even when sharing fails.
                NotSharing = false;
                try
                {
                    // Lets the page redraw without its header before the capture.
                    await Task.Delay(300);
                    var screenshot = await Screenshot.CaptureAsync();
                    // The file name is the same each time, so each share overwrites the previous
                    // card.
                    var path = Path.Combine(FileSystem.CacheDirectory, "cartao_contato.png");
                    using (var image = await screenshot.OpenReadAsync(ScreenshotFormat.Png))
                    using (var file = File.Create(path))
                        await image.CopyToAsync(file);
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = "Compartilhar contato",
                        File = new ShareFile(path)
                    });
                }
                catch (Exception ex)
                {
                    ErrorService.CrashesTrackError(ex, nameof(ContactCardViewModel), nameof(ShareCard), "");
                    await Shell.Current.DisplayAlert("Atenção", "Não foi possível compartilhar o cartão.", "OK");
                }
                finally
                {
                    NotSharing = true;
                }
            });
        }

        private void OpenCamera()
        {
            // Does nothing when no IOpenCameraService is registered.
            DependencyService.Get<IOpenCameraService>()?.OpenCamera();
        }
    }
}
