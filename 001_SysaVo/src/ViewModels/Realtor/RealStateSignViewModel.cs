/*
 * Lists the realtor's property signs page by page, filtered by one status, and opens a sign's web
 * page or its property. Init restores the saved filter and loads the first page. Load appends each
 * page to SignList and tracks the page index and whether more remain. Filter saves a new status
 * and restarts from page zero. Choosing a sign remembers it and opens an options dialog; the
 * sender hook takes that dialog's one answer and passes it with the sign to OpenOption.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The realtor's property signs, page by page, filtered by status; a sign opens its web page
    /// or its property.
    /// </summary>
    [QueryProperty(nameof(PopupResultId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class RealStateSignViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray signList = new JArray();

        [ObservableProperty]
        private JObject selectedSign;

        [ObservableProperty]
        private int total;

        [ObservableProperty]
        private string filterName = "Todas";

        [ObservableProperty]
        private int popupResultId = -1;

        [ObservableProperty]
        private string popupSender;

        public Command LoadMoreCommand { get; }
        public Command FilterCommand { get; }

        private RealStateSignFilter filter;
        private int page = 0;
        private bool hasMore = true;
        /// <summary>
        /// Page size sent with each request; hasMore also depends on the server's total.
        /// </summary>
        private readonly int requestsPerPage = 15;

        /// <summary>
        /// The sign whose options sheet is open.
        /// </summary>
        private JObject openSign;

        public RealStateSignViewModel()
        {
            LoadMoreCommand = new Command(Load);
            FilterCommand = new Command(Filter);
        }

        public override async void Init()
        {
            filter = await SessionService.GetRealStateSignFilter();
            // A status of 0 is read as no filter, and the label stays "Todas".
            if (filter != null && filter.Status != 0 && !string.IsNullOrEmpty(filter.StatusText))
                FilterName = filter.StatusText;
            Load();
        }

        /// <summary>
        /// Clears the paging state so Load starts again from page zero.
        /// </summary>
        private void Restart()
        {
            page = 0;
            hasMore = true;
            Total = 0;
            SignList = new JArray();
            Load();
        }

        private async void Load()
        {
            // Guards against overlapping requests and against asking for pages after the last one.
            if (IsBusy || !hasMore)
                return;

            await RunTaskAsync(async () =>
            {
                JObject result = await ApiRequest.SignList(User, page, requestsPerPage, filter);
                if (result == null)
                {
                    // A failed request stops paging until the filter changes.
                    hasMore = false;
                    return;
                }

                Total = Convert.ToInt32(result["total"] ?? 0);
                var signs = result["placas"] as JArray ?? new JArray();
                foreach (var sign in signs)
                {
                    // The sign's type says rent ("Aluga...") or sale; without it, a rent situation does.
                    var type = $"{sign["placa_tipo"]}";
                    // For example, "Aluga-se" gives rent. An empty type falls back to whether
                    // sit_cod_loc has a value.
                    sign["rent_"] = type != "" ? type.StartsWith("Aluga") : sign["sit_cod_loc"].GetVisibility();
                    sign["valor_final"] = JObjectHelper.DecimalFormat(sign["valor_final"]);
                    SignList.Add(sign);
                }
                page++;
                // Paging stops on an empty page or once all are loaded. With a total of 40, pages
                // give 15, 30 and then 40 items, and the third page ends it.
                hasMore = signs.Count > 0 && SignList.Count < Total;
            });
        }

        /// <summary>
        /// Chooses the status shown, from the statuses the server offers.
        /// </summary>
        private async void Filter()
        {
            await RunNavTaskAsync(async () =>
            {
                JObject options = null;
                await RunTaskAsync(async () => options = await ApiRequest.SignFilterList(User));
                var statuses = (options?["status"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                // "Todas" always comes first, so the list has a way back to no filter.
                var names = new[] { "Todas" }.Concat(statuses.Select(s => $"{s["nome"]}")).ToArray();

                var choice = await Shell.Current.DisplayActionSheet("Filtrar por status", "Cancelar", null, names);
                if (choice == null || choice == "Cancelar")
                    return;

                // "Todas" matches no status, which sets Status 0 and an empty StatusText.
                var status = statuses.FirstOrDefault(s => $"{s["nome"]}" == choice);
                // A first filter starts without start or end dates.
                filter = filter ?? new RealStateSignFilter { NoStartDate = true, NoEndDate = true };
                filter.Status = status == null ? 0 : Convert.ToInt32(status["id"]);
                filter.StatusText = status == null ? "" : choice;
                // Saved before reloading, so the next Init restores the same status.
                SessionService.SetRealStateSignFilter(filter);
                FilterName = choice;
                Restart();
            });
        }

        partial void OnSelectedSignChanged(JObject value)
        {
            if (value == null)
                return;
            openSign = value;
            OpenOptions();
            // Clearing the selection lets the same sign be opened again.
            SelectedSign = null;
        }

        private async void OpenOptions()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogNavigation((int)DialogListParam.RealStateSign));
            });
        }

        /// <summary>
        /// The options sheet answers through PopupResultId and PopupSender.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            Enum.TryParse(value, out DialogListParam sender);
            if (sender == DialogListParam.RealStateSign && openSign != null && PopupResultId >= 0)
            {
                var option = (DialogOpenRealStateSignEnum)PopupResultId;
                // Copied before openSign is cleared, so the deferred call still gets the sign.
                var sign = openSign;
                // The answer is taken once; answers repeated by later navigation are ignored.
                openSign = null;
                AfterNavigation(() => OpenOption(option, sign));
            }
            PopupSender = string.Empty;
        }

        public async void OpenOption(DialogOpenRealStateSignEnum option, JObject sign)
        {
            await RunNavTaskAsync(async () =>
            {
                switch (option)
                {
                    case DialogOpenRealStateSignEnum.Emplacado:
                        // Opens the sign's page, whose address comes from ApiRequest, outside the
                        // app.
                        await Launcher.OpenAsync(ApiRequest.SignOpen(User, sign));
                        break;
                    case DialogOpenRealStateSignEnum.DetalhesDoImovel:
                        // Only the property id is passed. The details page fetches the rest in
                        // Init and opens outside the selection flow.
                        await Shell.Current.Navigation.PushAsync(new PropertiesDetailsPage(new JObject { { "id", sign["id_imovel"] } }, false));
                        break;
                }
            });
        }
    }
}
