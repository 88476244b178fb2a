/*
 * Saves a note on the given service through ApiRequest.CustomerServiceRealtorCreateNote and closes
 * the modal once the server returns a result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Writes one internal note on a customer service.
    /// </summary>
    public partial class CreateNoteViewModel : BaseViewModel
    {
        public JObject Service { get; }

        [ObservableProperty]
        private string noteText;

        public Command SaveNoteCommand { get; }

        public CreateNoteViewModel(JObject service)
        {
            Service = service;
            SaveNoteCommand = new Command(SaveNote);
        }

        private async void SaveNote()
        {
            // Blank or whitespace-only text is refused before any request is made.
            if (string.IsNullOrWhiteSpace(NoteText))
            {
                await Shell.Current.DisplayAlert("", "Escreva a anotação.", "Ok");
                return;
            }
            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.CustomerServiceRealtorCreateNote(User, Service, NoteText.Trim());
                // A null result keeps the modal open with its text, so saving can be tried again.
                if (result != null)
                {
                    await Shell.Current.Navigation.PopModalAsync();
                }
                else
                {
                    await Shell.Current.DisplayAlert("", "Não foi possível salvar a anotação.", "Ok");
                }
            });
        }
    }
}
