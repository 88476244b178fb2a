/*
 * Backs a screen showing app version, OS, device model and the user's CPF or CNPJ, and lets the
 * user share a screenshot of it. The constructor fills the device fields, Init loads the profile
 * for the document number, and the share command toggles NotSharing around the capture.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.User
{
    public partial class SystemInfoViewModel : BaseViewModel
    {
        private JObject customer;

        [ObservableProperty]
        private string cpf;

        [ObservableProperty]
        private string appVersion;

        [ObservableProperty]
        private string osVersion;

        [ObservableProperty]
        private string device;

        [ObservableProperty]
        private bool notSharing = true;

        public SystemInfoViewModel()
        {
            AppVersion = AppInfo.VersionString;
            OsVersion = $"{DeviceInfo.Platform} {DeviceInfo.VersionString}";
            Device = DeviceInfo.Manufacturer + " " + DeviceInfo.Model;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and any failure loading the profile
        /// is swallowed, leaving Cpf unchanged while IsBusy still resets.
        /// </summary>
        public override async void Init()
        {
            IsBusy = true;
            try
            {
                customer = await ApiRequest.GetUserFullProfile(User);

                if (customer != null)
                {
                    // Falls back to the cnpj field whenever cpf is null or empty.
                    Cpf = JObjectHelper.IsNullOrEmpty(customer["cpf"]) ? customer["cnpj"].ToString() : customer["cpf"].ToString();
                }
            }
            catch
            {}

            IsBusy = false;
        }

        [RelayCommand]
        private async Task ShareSystemInfo()
        {
            NotSharing = false;

            try
            {
                // A 120 ms pause gives the UI time to apply the NotSharing change before
                // capturing.
                await Task.Delay(120);

                var screenshot = await Screenshot.CaptureAsync();
                var stream = await screenshot.OpenReadAsync();
                // The fixed name means each share overwrites the previous screenshot, since
                // FileMode.Create truncates it.
                var file = System.IO.Path.Combine(FileSystem.CacheDirectory, "screenshot.png");
                using (var fs = System.IO.File.Open(file, System.IO.FileMode.Create))
                {
                    await stream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Title",
                    File = new ShareFile(file)
                });
            }
            catch
            {}

            // Runs after success or any swallowed failure, so NotSharing returns to true either
            // way.
            NotSharing = true;
        }
    }
}
