/*
 * Holds one logged request for the details page. Copy puts its timestamp, method URI, payload and
 * response on the clipboard, then confirms with an alert.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Home
{
    public partial class RequestDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private Log selectedLog;

        public RequestDetailsViewModel(Log log)
        {
            SelectedLog = log;
        }

        [RelayCommand]
        private async Task Copy()
        {
            // The timestamp and URI share the first line, with the payload and response on the
            // next two lines. The copied text is exactly this format.
            await Clipboard.SetTextAsync($"{SelectedLog.Timestamp} - {SelectedLog.MethodUri}\n" +
                $"Envio: {SelectedLog.Payload}\n" +
                $"Resposta: {SelectedLog.Response}");
            await Shell.Current.DisplayAlert("", "Texto copiado", "Ok");
        }
    }
}
