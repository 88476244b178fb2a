/*
 * Shows one pre-service and its history of notes, and lets the realtor add a note, optionally
 * closing the pre-service with it. The constructor fills in the id the details request needs and
 * reads the closed flag. Load fetches the details, merges them over a copy of the object it was
 * given, derives the status text, and moves the "releases" array out into Releases. After a note
 * is accepted, AddRelease clears the form, tells the service calendar to update, and calls Load
 * again.
 */
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// A pre-service (a lead's first contact) with its history. The realtor adds a note and may
    /// close it with that note.
    /// </summary>
    public partial class PreServiceDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject preService;

        [ObservableProperty]
        private JArray releases;

        [ObservableProperty]
        private string releaseText;

        [ObservableProperty]
        private bool closeService;

        [ObservableProperty]
        private bool isClosed;

        public Command AddReleaseCommand { get; }

        public PreServiceDetailsViewModel(JObject preService)
        {
            // A null argument becomes an empty object, so the key lookups below never dereference
            // null.
            PreService = preService ?? new JObject();
            // Calendar items carry their own id; the details call reads id_pre_aten.
            if (!JObjectHelper.GetVisibility(PreService["id_pre_aten"]) && JObjectHelper.GetVisibility(PreService["id"]))
                PreService["id_pre_aten"] = PreService["id"];
            // Only "0" counts as closed; a missing flag leaves the pre-service open.
            IsClosed = $"{PreService["flag_pendente"]}" == "0";
            AddReleaseCommand = new Command(AddRelease);
        }

        public override async void Init()
        {
            await RunTaskAsync(Load);
            // Set after the load whether it succeeded or not, so the page always leaves its
            // loading state.
            Loaded = true;
        }

        private async System.Threading.Tasks.Task Load()
        {
            var details = await ApiRequest.PreServiceDetails(PreService);
            // On a null result the earlier object, list and closed flag stay as they were.
            if (details == null)
                return;

            var merged = (JObject)PreService.DeepClone();
            // Details are merged over a copy of the original, so keys present only in the original
            // object are kept, and the server's values take their place where both have them.
            merged.Merge(details);
            IsClosed = $"{merged["flag_pendente"]}" == "0";
            merged["status"] = IsClosed ? "Finalizado" : "Pendente";

            var list = merged["releases"] as JArray ?? new JArray();
            foreach (var release in list.OfType<JObject>())
            {
                release["data"] = JObjectHelper.DateTimeParser(release["data"]);
            }
            // The notes live only in Releases after this; PreService keeps the remaining fields.
            merged.Remove("releases");
            PreService = merged;
            Releases = list;
        }

        private async void AddRelease()
        {
            // A closed pre-service ignores the command with no message.
            if (IsClosed)
                return;
            if (string.IsNullOrWhiteSpace(ReleaseText))
            {
                await Shell.Current.DisplayAlert("", "Escreva a anotação.", "Ok");
                return;
            }
            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.PreServiceAddRelease(PreService, CloseService, ReleaseText.Trim());
                if (result != null)
                {
                    ReleaseText = string.Empty;
                    CloseService = false;
                    MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                    // Reloading picks up the new note and the server's pending flag, so a note
                    // sent with CloseService set switches IsClosed on.
                    await Load();
                }
            });
        }
    }
}
