/*
 * Shows a paged list of captations filtered by a status id. Each call to Load fetches
 * requestsPerPage items and appends them, and LoadMoreCommand runs it again. The filter dialog
 * returns its choice through Shell query properties. When PopupSender names the captation dialog,
 * paging restarts and loadVersion is bumped, so a load still in progress drops its items and
 * starts over. Each record gets display fields for type, meeting place, address and formatted
 * dates before it is added. Selecting an item opens its url_captacao through the launcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    [QueryProperty(nameof(IdFilter), "PopupResultId")]
    [QueryProperty(nameof(FilterName), "PopupResultText")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class CaptationViewModel:BaseViewModel
    {
        [ObservableProperty]
        private JArray _captationList = new JArray();

        [ObservableProperty]
        private JObject selectedCaptation;

        /// <summary>
        /// This is the total reported by the server. Load stops fetching once page goes past it.
        /// </summary>
        [ObservableProperty]
        int _total = 0;

        /// <summary>
        /// The default filter is id 2 with this label. The dialog result overwrites both through
        /// query properties.
        /// </summary>
        [ObservableProperty]
        private string filterName = "Em andamento";

        [ObservableProperty]
        private int idFilter = 2;

        [ObservableProperty]
        private string popupSender;

        public Command LoadMoreCommand { get; }
        public Command OpenDialogCommand { get; }
        public Command CreateCaptationCommand { get; }

        /// <summary>
        /// page is an item offset, advanced by requestsPerPage after each load: 0, 15, 30 and so
        /// on.
        /// </summary>
        private int page = 0;
        private readonly int requestsPerPage = 15;
        /// <summary>
        /// This is bumped on each filter change. A running Load compares its captured copy against
        /// it to detect stale results.
        /// </summary>
        private int loadVersion = 0;

        public CaptationViewModel()
        {
            LoadMoreCommand = new Command(Load);
            OpenDialogCommand = new Command(OpenDialog);
            CreateCaptationCommand = new Command(CreateCaptation);
        }
        public override void Init()
        {
            Load();
        }

        partial void OnSelectedCaptationChanged(JObject value)
        {
            if (value != null)
                OpenCaptation();
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value)) return;

            // A value that does not parse leaves sender at its default and falls to the default
            // case.
            Enum.TryParse(value, out DialogListParam sender);

            switch (sender)
            {
                case DialogListParam.Captation:
                    // The offset is reset, any in-flight load is invalidated and the list is
                    // cleared before the first page for the new filter is requested.
                    page = 0;
                    loadVersion++;
                    CaptationList = new JArray();
                    Load();
                    break;

                default:
                    break;
            }

            // It is cleared so that the same dialog result can trigger this hook again.
            PopupSender = string.Empty;
        }

        private async void Load()
        {
            // Load is skipped while another load runs or once the offset exceeds Total. With Total
            // 20, offsets 0 and 15 are fetched, then page 30 stops further calls.
            if (page > Total || IsBusy) return;

            IsBusy = true;
            // The version is captured here so that a filter change made during the request marks
            // this load's results as stale.
            int version = loadVersion;

            JObject result = await ApiRequest.CaptationList(User, page, IdFilter, requestsPerPage);

            if(result != null && version == loadVersion)
            {
                Total = Convert.ToInt32(result["total"]);

                JArray captations = JArray.Parse(result["captacoes"].ToString());

                foreach (var captation in captations)
                {
                    // Parent and child type names are joined. If GetVisibility reports the joined
                    // text as false, a placeholder replaces it.
                    captation["tipo"] = string.Format("{0} {1}", captation["tipo_mae_nome"], captation["tipo_nome"]);
                    if (!captation["tipo"].GetVisibility())
                        captation["tipo"] = "Não informado";

                    if (!captation["local_encontro"].GetVisibility())
                        captation["local_encontro"] = "Não informado";

                    // The address is either a placeholder or street, number, district, then city
                    // and state joined into one line.
                    if (!captation["imovel_localizacao_endereco"].GetVisibility())
                        captation["endereco"] = "Endereço ainda não informado";
                    else
                        captation["endereco"] = string.Format("{0}, {1}, {2}. {3} - {4}", captation["imovel_localizacao_endereco"],
                            captation["imovel_localizacao_endereco_n"],
                            captation["imovel_localizacao_bairro"],
                            captation["imovel_localizacao_cidade"],
                            captation["imovel_localizacao_estado"]);

                    // Formatted dates go in the _f fields. data_agendamento_ holds the
                    // GetVisibility result of the formatted date.
                    captation["data_now_f"] = captation["data_now"].DateTimeParser();
                    captation["data_agendamento_f"] = captation["data_agendamento"].DateTimeParser();
                    captation["data_agendamento_"] = captation["data_agendamento_f"].GetVisibility();

                    // After a short pause per item, a filter change made in the meantime stops
                    // further items from the old filter being added.
                    await Task.Delay(3);
                    if (version != loadVersion) break;
                    CaptationList.Add(captation);
                }

            }

            // A filter change during this load hit the IsBusy guard. So the stale load clears the
            // flag and calls Load again for the new filter instead of advancing page.
            if (version != loadVersion)
            {
                IsBusy = false;
                Load();
                return;
            }

            page += requestsPerPage;

            IsBusy = false;
        }

        private async void OpenDialog()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions(DialogListParam.Captation, IdFilter));
            });
        }

        private async void OpenCaptation()
        {
            await RunNavTaskAsync(async () =>
            {
                // SelectedCaptation is cleared only after the launcher call returns. The null that
                // this sets is ignored by the change hook.
                await Launcher.OpenAsync(SelectedCaptation["url_captacao"].ToString());
                SelectedCaptation = null;
            });
        }

        private async void CreateCaptation()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new CreateCaptationPage());
            });
        }
    }
}
