using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Occurrence
{
    /// <summary>
    /// One occurrence and its conversation: the user answers with text and attached files, opens
    /// the files sent and rates the attendant of a release.
    /// </summary>
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    public partial class OccurrenceDetailsViewModel : BaseViewModel
    {
        public JObject Occurrence { get; }

        [ObservableProperty]
        JObject occurrenceDetails;

        [ObservableProperty]
        ObservableCollection<JObject> releases = new();

        [ObservableProperty]
        ObservableCollection<Media> attachments = new();

        [ObservableProperty]
        bool hasAttachment;

        [ObservableProperty]
        bool isBusyAttachment;

        [ObservableProperty]
        string releaseText;

        [ObservableProperty]
        int popupId = -1;

        private bool reviewOpened = false;

        public Command ReviewCommand { get; }
        public Command OpenFileCommand { get; }
        public Command RemoveFileCommand { get; }
        public Command AttachCommand { get; }
        public Command AddReleaseCommand { get; }

        public OccurrenceDetailsViewModel(JObject occurrence)
        {
            Occurrence = occurrence;

            ReviewCommand = new Command<JObject>(Review);
            OpenFileCommand = new Command<JObject>(OpenFile);
            RemoveFileCommand = new Command<Media>(RemoveFile);
            AttachCommand = new Command(Attach);
            AddReleaseCommand = new Command(AddRelease);
        }

        public override async void Init()
        {
            await RunTaskAsync(Load);
        }

        private async Task Load()
        {
            var ret = await ApiRequest.OccurrenceDetails(User, Occurrence);

            if (ret == null)
                return;

            var details = ret["ocorrencia"] as JObject ?? ret;
            details["id"] ??= Occurrence["id"];
            if (!JObjectHelper.GetVisibility(details["contract"]) && JObjectHelper.GetVisibility(details["contrato_id"]))
            {
                details["contract"] = $"{details["contrato_id"]}-{details["contrato_sequencia"]}-{details["contrato_digito"]}";
            }
            details["contract_"] = JObjectHelper.GetVisibility(details["contract"]);
            details["endereco_completo_"] = JObjectHelper.GetVisibility(details["endereco_completo"]);
            OccurrenceDetails = details;

            var list = new ObservableCollection<JObject>();
            foreach (JObject release in (ret["releases"] ?? ret["lancamentos"]) as JArray ?? new JArray())
            {
                // Origin 1 is the client; without an origin, a release with no staff author is
                // the client's.
                release["sender"] ??= release["origem"] != null
                    ? $"{release["origem"]}" == "1"
                    : !JObjectHelper.GetVisibility(release["usuario_criou"]);
                release["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(release["avaliacao"]);
                // A release the client has rated carries its rating.
                release["avaliado_"] = JObjectHelper.GetVisibilityFilterZero(release["avaliado"] ?? release["avaliacao"]);
                foreach (JObject file in release["arquivos"] as JArray ?? new JArray())
                {
                    if (!JObjectHelper.GetVisibility(file["formato"]))
                    {
                        file["formato"] = JObjectHelper.GetFileExtension(file["nome"] ?? "");
                    }
                }
                list.Add(release);
            }
            Releases = list;
        }

        private async void AddRelease()
        {
            if (IsBusy || OccurrenceDetails == null)
                return;

            if (string.IsNullOrWhiteSpace(ReleaseText))
            {
                await Shell.Current.DisplayAlert("Atenção", "Escreva sua mensagem.", "OK");
                return;
            }

            bool sent = false;
            await RunTaskAsync(async () =>
            {
                // A refusal is shown to the user by the request itself.
                var release = await ApiRequest.OccurrenceAddRelease(User, OccurrenceDetails, ReleaseText.Trim());
                if (release == null)
                    return;

                IsBusyAttachment = Attachments.Count > 0;
                foreach (var media in Attachments)
                {
                    await ApiRequest.OccurrenceAddAttachment(release, media);
                }
                IsBusyAttachment = false;

                ReleaseText = string.Empty;
                Attachments.Clear();
                HasAttachment = false;
                sent = true;

                await Load();
            });

            if (sent)
            {
                WeakReferenceMessenger.Default.Send(new UpdateOccurrencesMessage(true));
            }
        }

        private async void Attach()
        {
            if (IsBusy)
                return;

            await RunNavTaskAsync(async () =>
            {
                // The dialog returns its choice through PopupResultId: 0 camera, 1 gallery,
                // 2 documents; closing it returns -1.
                PopupId = -1;
                var modalPage = new CustomDialogNavigation((int)DialogListParam.Attachment);
                modalPage.Disappearing += async (sender, args) =>
                {
                    await Task.Delay(20);

                    switch (PopupId)
                    {
                        case (int)DialogAttachmentEnum.Camera:
                            AddAttachments(new List<Media> { await MediaService.TakePicture() });
                            break;

                        case (int)DialogAttachmentEnum.Galeria:
                            AddAttachments(await MediaService.SelectMultiplePictures());
                            break;

                        case (int)DialogAttachmentEnum.Documentos:
                            AddAttachments(await MediaService.SelectMultipleFiles());
                            break;
                    }
                    PopupId = -1;
                };
                await Shell.Current.Navigation.PushModalAsync(modalPage);
            });
        }

        private void AddAttachments(List<Media> mediaList)
        {
            foreach (var media in mediaList ?? new List<Media>())
            {
                if (media != null)
                {
                    Attachments.Add(media);
                }
            }
            HasAttachment = Attachments.Count > 0;
        }

        private void RemoveFile(Media media)
        {
            Attachments.Remove(media);
            HasAttachment = Attachments.Count > 0;
        }

        private async void OpenFile(JObject file)
        {
            try
            {
                await Launcher.OpenAsync(file["url"].ToString());
            }
            catch
            {
                await Shell.Current.DisplayAlert("Atenção", "Não foi possível abrir o arquivo.", "OK");
            }
        }

        private async void Review(JObject release)
        {
            // Only a staff release not yet rated can be rated.
            if (release == null || (bool)release["avaliado_"])
                return;

            await RunNavTaskAsync(async () =>
            {
                var review = new JObject
                {
                    ["tipo_acesso"] = OccurrenceDetails["tipo_acesso"],
                    ["id_cliente"] = User?["id"],
                    ["id_usuario_avaliado"] = release["id_usuario"],
                    ["id_unidade"] = OccurrenceDetails["id_unidade"],
                    ["id_departamento"] = OccurrenceDetails["id_departamento"],
                    ["flag_ocorrencia_fechada"] = OccurrenceDetails["encerrada"],
                    ["id_ocorrencia"] = OccurrenceDetails["id"],
                    ["id_ocorrencia_release"] = release["id"],
                    ["nome"] = release["usuario_criou"],
                    ["foto"] = release["foto_usuario"]
                };
                reviewOpened = true;
                await Shell.Current.Navigation.PushAsync(new RealtorReviewPage(review));
            });
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Coming back from a review shows the release as rated.
            if (reviewOpened)
            {
                reviewOpened = false;
                Reload();
            }
        }

        public override async void Reload()
        {
            await RunTaskAsync(Load);
        }
    }
}
