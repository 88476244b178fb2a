/*
 * Loads the topics for the access type and the list of responsibles, then checks the form and
 * creates the occurrence through OccurrenceAdd. After a creation it broadcasts
 * UpdateOccurrencesMessage and swaps this form for the new occurrence's details page, so going
 * back skips the form.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Services;
using SysaVo.Views.Occurrence;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Occurrence
{
    /// <summary>
    /// The form of a new occurrence: topic, responsible and description, for a contract or for
    /// another matter (contract null).
    /// </summary>
    public partial class CreateOccurrenceViewModel : BaseViewModel
    {
        public JObject Contract { get; }

        public Command CreateOccurrenceCommand { get; }

        [ObservableProperty]
        ObservableCollection<JObject> topics = new();

        [ObservableProperty]
        JObject selectedTopic;

        [ObservableProperty]
        ObservableCollection<JObject> responsibles = new();

        [ObservableProperty]
        JObject selectedResponsible;

        [ObservableProperty]
        string description;

        private readonly int accessType;

        public CreateOccurrenceViewModel(JObject contract, int profile = 5)
        {
            Contract = contract;
            // The contract's "acesso" wins when present; otherwise the profile argument is used, 5
            // when none is given, as with a null contract.
            accessType = contract?["acesso"] != null ? contract.Value<int>("acesso") : profile;
            CreateOccurrenceCommand = new Command(CreateOccurrence);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var topicList = await ApiRequest.OccurrenceGetTopics(accessType);
                if (topicList != null)
                {
                    // Each list is replaced only when its request returns; non-object entries are
                    // dropped.
                    Topics = new ObservableCollection<JObject>(topicList.OfType<JObject>());
                }

                var responsibleList = await ApiRequest.OccurrenceGetResponsibles();
                if (responsibleList != null)
                {
                    Responsibles = new ObservableCollection<JObject>(responsibleList.OfType<JObject>());
                }
            });
        }

        private async void CreateOccurrence()
        {
            if (IsBusy)
                return;

            string warning = null;
            // Only the first missing item is reported, topic before responsible before
            // description.
            if (SelectedTopic == null)
                warning = "Selecione o assunto.";
            else if (SelectedResponsible == null)
                warning = "Selecione o responsável.";
            else if (string.IsNullOrWhiteSpace(Description))
                warning = "Escreva a descrição.";

            if (warning != null)
            {
                await Shell.Current.DisplayAlert("Atenção", warning, "OK");
                return;
            }

            // Kept outside the task so navigation happens after RunTaskAsync has finished.
            JObject created = null;
            await RunTaskAsync(async () =>
            {
                // The server's message, success or refusal, is shown by OccurrenceAdd itself.
                created = await ApiRequest.OccurrenceAdd(User, SelectedTopic, SelectedResponsible, Contract, Description.Trim(), accessType);
            });

            if (created == null)
                return;

            // Sent before navigating, so receivers refresh while the details open.
            WeakReferenceMessenger.Default.Send(new UpdateOccurrencesMessage(true));

            await RunNavTaskAsync(async () =>
            {
                // The form gives way to the new occurrence, where files can be attached.
                var form = Shell.Current.Navigation.NavigationStack.LastOrDefault();
                // Only the new id is passed; OccurrenceDetailsViewModel.Load fetches the rest with
                // it.
                await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { ["id"] = created["id_ocorrencia"] }));
                if (form != null)
                {
                    Shell.Current.Navigation.RemovePage(form);
                }
            });
        }
    }
}
