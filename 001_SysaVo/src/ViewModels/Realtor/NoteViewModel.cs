/*
 * Loads the internal notes of one customer service from the server and opens a modal page for
 * writing a new one. Init fetches the notes, rewrites each note's "data" field through the date
 * parser and publishes the array. CreateNote hooks the modal's Disappearing event back to Init, so
 * the list is fetched again each time the modal closes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Internal notes of one customer service; a new note is written in CreateNotePage.
    /// </summary>
    public partial class NoteViewModel : BaseViewModel
    {
        public JObject Service { get; }

        [ObservableProperty]
        private JArray notes;

        public Command CreateNoteCommand { get; }

        public NoteViewModel(JObject service)
        {
            Service = service;
            CreateNoteCommand = new Command(CreateNote);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.CustomerServiceRealtorNotes(User, Service);
                // On a null result Notes keeps whatever it held before, so an earlier list stays
                // on screen.
                if (result != null)
                {
                    foreach (JObject item in result)
                    {
                        item["data"] = JObjectHelper.DateTimeParser(item["data"]);
                    }
                    Notes = result;
                }
                // Set whether or not notes arrived, so the page leaves its loading state even
                // after a failed request.
                Loaded = true;
            });
        }

        private async void CreateNote()
        {
            await RunNavTaskAsync(async () =>
            {
                var modalPage = new CreateNotePage(Service);
                // The list reloads when the modal closes, so a saved note shows at once.
                modalPage.Disappearing += (sender, args) => Init();
                await Shell.Current.Navigation.PushModalAsync(modalPage);
            });
        }
    }
}
