/*
 * Lists the current user's properties or contracts for the active profile, fetched from the API in
 * pages of 15 and grouped by building or condominium into a bindable collection. Init records
 * whether the extract report is available, then calls ChangeList, which resets paging and menu
 * flags and calls Load. Refresh and LoadMore adjust the page counter and reuse Load. Load picks
 * the sales-ad endpoint for the Imobiliaria profile and the contracts endpoint otherwise, stores
 * report URLs from "cliente_info", and merges consecutive items with the same group key into
 * PropertiesGroup entries. Modal dialogs hand back a choice through PopupId, which the
 * Disappearing handlers in Expand and Reports read to decide where to navigate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Documents;
using SysaVo.Views.Occurrence;
using SysaVo.Views.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupText), "PopupResultText")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class MyPropertiesViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// Moves to the next page and loads it. It does nothing while a load or refresh is running
        /// or once the page counter is past maxPages.
        /// </summary>
        public Command LoadMoreCommand { get; }
        public Command ContractPerUnitCommand { get; }
        public Command ReportsCommand { get; }

        /// <summary>
        /// Opens the profile options dialog. A result tagged MyProperties is handled in
        /// OnPopupSenderChanged.
        /// </summary>
        public Command OpenDialogCommand { get; }
        /// <summary>
        /// Built as a Command&lt;JObject&gt;, so the command parameter must be the tapped item's
        /// JObject.
        /// </summary>
        public Command ExpandCommand { get; }

        #endregion Commands

        #region Binding properties

        [ObservableProperty]
        string profileName;

        [ObservableProperty]
        string title;

        /// <summary>
        /// Groups are keyed by condominium title. When a new page begins with the same title as the
        /// last group, its items are added to that group instead of creating a new one, so a group
        /// can span several pages.
        /// </summary>
        [ObservableProperty]
        RangeObservableCollection<PropertiesGroup> properties;

        /// <summary>
        /// Setting a non-null value opens the per-unit contract page through
        /// OnSelectedPropertyChanged. It is set back to null afterwards and on appearing, so
        /// picking the same item again still raises a change.
        /// </summary>
        [ObservableProperty]
        JObject selectedProperty;

        /// <summary>
        /// True only for the Imobiliaria profile. ChangeList resets it to false for every other
        /// profile.
        /// </summary>
        [ObservableProperty]
        bool showExpander;

        [ObservableProperty]
        bool showReportsMenu = false;

        /// <summary>
        /// These report URLs are overwritten from "cliente_info" on every successful Load, and
        /// Reports reads them. The sales-ad branch never sets UrlDimobTenant.
        /// </summary>
        string UrlAccountability;
        string UrlDimobRealtor;
        string UrlDimobTenant;

        /// <summary>
        /// Holds the index of the option picked in a dialog. When the sender is MyProperties, it
        /// holds the chosen profile id instead.
        /// </summary>
        [ObservableProperty]
        int popupId;

        [ObservableProperty]
        string popupText;

        /* Serve para identificar a quem o Popup diz respeito */
        [ObservableProperty]
        string popupSender;

        /// <summary>
        /// Holds an int value of ProfilesEnum. It selects the endpoint, the title, the report menu
        /// and the tipo_cli parameter added to report URLs.
        /// </summary>
        [ObservableProperty]
        int parameterProfile;

        #endregion Binding properties

        /// <summary>
        /// Zero-based page index. The API offset is page * requestsPerPage, so page 2 requests
        /// offset 30.
        /// </summary>
        private int page = 0;

        /// <summary>
        /// Last allowed page index, computed as floor(total / 15). With 47 items it is 3, so pages
        /// 0 to 3 load at offsets 0, 15, 30 and 45.
        /// </summary>
        private int maxPages = 0;

        /// <summary>
        /// Page size, used both for the request offset and for computing maxPages.
        /// </summary>
        private readonly int requestsPerPage = 15;

        // Variáveis internas
        private readonly string withoutGroup = "Fora de Edifício/Condomínio";

        /// <summary>
        /// Only sets the profile and wires the commands. No data is fetched until Init runs.
        /// </summary>
        public MyPropertiesViewModel(int profile)
        {
            ParameterProfile = profile;
            // Sets the display name for the initial profile. OnPopupSenderChanged later replaces
            // it with the dialog's text.
            ProfileName = DialogLists.GetProfileNameById(ParameterProfile);
            LoadMoreCommand = new Command(LoadMore);
            ContractPerUnitCommand = new Command(ContractPerUnit);
            ReportsCommand = new Command(Reports);
            OpenDialogCommand = new Command(OpenDialog);
            ExpandCommand = new Command<JObject>(Expand);
            // Reloads the list from page 0 using the same profile.
            RefreshCommand = new Command(Refresh);
        }

        public override void ViewAppearing()
        {
            // Clears the selection so that returning from the per-unit page and tapping the same
            // item fires OnSelectedPropertyChanged again.
            SelectedProperty = null;
            base.ViewAppearing();
        }

        /// <summary>
        /// The flag is stored as the bool's text ("True" or "False") under the "ExtractAvailable"
        /// key before the first load starts.
        /// </summary>
        public override async void Init()
        {
            bool extract = await ApiRequest.GetExtractAvailable();
            SessionService.SetStringSession(extract.ToString(), "ExtractAvailable");
            ChangeList();
        }

        private async void OpenDialog()
        {
            // Ignores taps while the list is loading or refreshing.
            if (IsBusy || IsRefreshing)
                return;

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions(DialogListParam.MyProperties, ParameterProfile));
            });
        }

        /// <summary>
        /// Performs a full reset for the current profile. A new collection instance replaces the
        /// old one instead of clearing it. Profiles not covered by the switch keep their previous
        /// ShowReportsMenu value.
        /// </summary>
        private void ChangeList()
        {
            page = 0;
            maxPages = 0;
            Properties = new RangeObservableCollection<PropertiesGroup>();
            ShowExpander = false;
            switch (ParameterProfile)
            {
                case (int)ProfilesEnum.Imobiliaria:
                    ShowExpander = true;
                    ShowReportsMenu = true;
                    break;

                case (int)ProfilesEnum.Proprietario:
                    ShowReportsMenu = true;
                    break;

                // For Fiador, Load may turn the menu back on once a tenant DIMOB URL is known.
                case (int)ProfilesEnum.Fiador:
                    ShowReportsMenu = false;
                    break;

                case (int)ProfilesEnum.Dependente:
                    ShowReportsMenu = false;
                    break;

                case (int)ProfilesEnum.Inquilino:
                    ShowReportsMenu = true;
                    break;
            }

            Load();
        }

        /// <summary>
        /// This runs even while IsRefreshing is already true. Only IsBusy blocks it.
        /// </summary>
        private void Refresh()
        {
            if (IsBusy)
                return;

            // IsRefreshing is set before Load so that Load keeps IsBusy false. During a
            // pull-to-refresh, only the refresh indicator shows.
            IsRefreshing = true;
            Properties?.Clear();

            // Covers a refresh that happens before ChangeList has created the collection.
            Properties ??= new RangeObservableCollection<PropertiesGroup>();

            page = 0;
            maxPages = 0;
            Load();
        }

        private void LoadMore()
        {
            // The check runs before the increment, so the counter can move one past maxPages. Load
            // then returns at its own guard.
            if (IsBusy || IsRefreshing || page > maxPages)
                return;

            page++;
            Load();
        }

        /// <summary>
        /// Runs the request and grouping inside RunNavTaskAsync. Its first call after a reset
        /// passes the guard because page and maxPages are both 0.
        /// </summary>
        private async void Load()
        {
            await RunNavTaskAsync(async () =>
            {
                if (page > maxPages)
                {
                    return;
                }

                // IsBusy stays false during a refresh. Both flags are cleared after the try block
                // whether or not it failed.
                IsBusy = !IsRefreshing;

                try
                {
                    await Task.Delay(20);
                    if (ParameterProfile == (int)ProfilesEnum.Imobiliaria)
                    {
                        Title = "Anúncios";
                        // Sales ads are requested by offset. For example, page 1 sends 15.
                        var ret = await ApiRequest.ListPropertiesSalesAd(User, page * requestsPerPage);

                        if (ret != null)
                        {
                            // Unlike the contracts branch, this branch recomputes maxPages on
                            // every page from "total_imoveis".
                            int totalItems = ret["cliente_info"].Value<int>("total_imoveis");
                            maxPages = Convert.ToInt32(Math.Floor((decimal)totalItems / requestsPerPage));

                            UrlAccountability = ret["cliente_info"]["url_prest_cont"].ToString();
                            UrlDimobRealtor = ret["cliente_info"]["url_dimob"].ToString();

                            // The "imoveis" token is turned back into JSON text and parsed as a
                            // list of JObject so that each item can be modified in place.
                            List<JObject> propertiesList = JsonConvert.DeserializeObject<List<JObject>>(ret["imoveis"].ToString());
                            if (propertiesList != null && propertiesList.Count > 0)
                            {
                                List<JObject> tempList = new();
                                for (int i = 0; i < propertiesList.Count; i++)
                                {
                                    // Adds derived fields used by the list: a medium-length
                                    // address, and visibility values for the rental ("sit_loc_")
                                    // and sale ("sit_ven_") status.
                                    propertiesList[i]["endereco_completo"] = JObjectHelper.MediumAddress(propertiesList[i]["end"], propertiesList[i]["end_num"], propertiesList[i]["end_comp"], propertiesList[i]["end_unid"]);
                                    // An empty condominium name is replaced by the withoutGroup
                                    // label, so all items outside a building share one group
                                    // title.
                                    propertiesList[i]["end_cond"] = string.IsNullOrEmpty(propertiesList[i]["end_cond"].ToString()) ? withoutGroup : propertiesList[i]["end_cond"];
                                    propertiesList[i]["sit_loc_"] = JObjectHelper.GetVisibility(propertiesList[i]["sit_loc"]);
                                    propertiesList[i]["sit_ven_"] = JObjectHelper.GetVisibility(propertiesList[i]["sit_ven"]);
                                    // Builds runs of consecutive items with the same "end_cond".
                                    // Only adjacent items merge. The sequence A, A, B gives group
                                    // A with two items, then B is flushed after the loop. A, B, A
                                    // gives two separate A groups.
                                    if (tempList.Count == 0 || tempList[tempList.Count - 1]["end_cond"].ToString() == propertiesList[i]["end_cond"].ToString())
                                    {
                                        // Each item waits 7 ms, and each new group waits 10 ms, so
                                        // a full page of 15 items in one group takes at least 115
                                        // ms.
                                        await Task.Delay(7);
                                        tempList.Add(propertiesList[i]);
                                    }
                                    else
                                    {
                                        // Flushes the finished run. If the collection is empty, or
                                        // its last group has a different title, a new group is
                                        // added. Otherwise the run is appended to the last group.
                                        switch (Properties.Count)
                                        {
                                            case 0:
                                                await Task.Delay(10);
                                                Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["end_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                                break;

                                            default:
                                                if (Properties[Properties.Count - 1].Title == tempList[tempList.Count - 1]["end_cond"].ToString())
                                                {
                                                    Properties[Properties.Count - 1].AddRange(tempList);
                                                }
                                                else
                                                {
                                                    await Task.Delay(10);
                                                    Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["end_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                                }
                                                break;
                                        }
                                        // The buffer is emptied and restarted with the item that
                                        // broke the run.
                                        tempList.Clear();

                                        await Task.Delay(7);
                                        tempList.Add(propertiesList[i]);
                                    }
                                }
                                // Flushes the last run, which the loop never reaches because no
                                // later item differs from it.
                                if (tempList?.Count > 0)
                                {
                                    switch (Properties.Count)
                                    {
                                        case 0:
                                            await Task.Delay(10);
                                            Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["end_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                            break;

                                        default:
                                            if (Properties[Properties.Count - 1].Title == tempList[tempList.Count - 1]["end_cond"].ToString())
                                            {
                                                Properties[Properties.Count - 1].AddRange(tempList);
                                            }
                                            else
                                            {
                                                await Task.Delay(10);
                                                Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["end_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                            }
                                            break;
                                    }
                                    tempList.Clear();
                                }
                            }
                        }
                    }
                    else
                    {
                        // The contracts branch follows the same grouping steps but uses the
                        // "imov_*" keys and reads the total from the first contract.
                        Title = "Contratos";
                        var ret = await ApiRequest.ListProperties(User, ParameterProfile, page * requestsPerPage);

                        if (ret != null)
                        {
                            UrlAccountability = ret["cliente_info"]["url_prest_cont"].ToString();
                            UrlDimobRealtor = ret["cliente_info"]["url_dimob"].ToString();
                            // Only the contracts response supplies the tenant DIMOB URL. Reports
                            // uses it for the Fiador profile.
                            UrlDimobTenant = ret["cliente_info"]["url_dimob_locatario"].ToString();
                            if (ParameterProfile == (int)ProfilesEnum.Fiador)
                            {
                                // For Fiador, the reports menu appears only when a tenant DIMOB
                                // URL was returned, which overrides the false set in ChangeList.
                                ShowReportsMenu = !string.IsNullOrEmpty(UrlDimobTenant);
                            }
                            List<JObject> propertiesList = JsonConvert.DeserializeObject<List<JObject>>(ret["contratos"].ToString());
                            if (propertiesList != null && propertiesList.Count > 0)
                            {
                                List<JObject> tempList = new();
                                // The total is read only while maxPages is 0, which means the
                                // first page or a total under 15. For example, "total_rows" of 20
                                // gives floor(20/15) = 1.
                                if (maxPages == 0)
                                {
                                    int totalItems = propertiesList[0].Value<int>("total_rows");
                                    maxPages = Convert.ToInt32(Math.Floor((decimal)totalItems / requestsPerPage));
                                }

                                for (int i = 0; i < propertiesList.Count; i++)
                                {
                                    propertiesList[i]["endereco_completo"] = JObjectHelper.MediumAddress(propertiesList[i]["imov_end"], propertiesList[i]["imov_end_num"], propertiesList[i]["imov_compl"], propertiesList[i]["imov_end_unid"]);
                                    // Empty condominium names share the withoutGroup title, so
                                    // they fall into a single group.
                                    propertiesList[i]["imov_cond"] = string.IsNullOrEmpty(propertiesList[i]["imov_cond"].ToString()) ? withoutGroup : propertiesList[i]["imov_cond"];
                                    propertiesList[i]["sit_loc_"] = JObjectHelper.GetVisibility(propertiesList[i]["sit_loc"]);
                                    propertiesList[i]["sit_ven_"] = JObjectHelper.GetVisibility(propertiesList[i]["sit_ven"]);
                                    // Consecutive contracts with the same "imov_cond" accumulate
                                    // in the buffer. A change of key flushes the buffer into
                                    // Properties.
                                    if (tempList.Count == 0 || tempList[tempList.Count - 1]["imov_cond"].ToString() == propertiesList[i]["imov_cond"].ToString())
                                    {
                                        await Task.Delay(7);
                                        tempList.Add(propertiesList[i]);
                                    }
                                    else
                                    {
                                        // The merge rule matches the sales branch: append to the
                                        // last group when the titles match, otherwise add a new
                                        // group.
                                        switch (Properties.Count)
                                        {
                                            case 0:
                                                await Task.Delay(10);
                                                Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["imov_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                                break;

                                            default:
                                                if (Properties[Properties.Count - 1].Title == tempList[tempList.Count - 1]["imov_cond"].ToString())
                                                {
                                                    Properties[Properties.Count - 1].AddRange(tempList);
                                                }
                                                else
                                                {
                                                    await Task.Delay(10);
                                                    Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["imov_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                                }
                                                break;
                                        }
                                        tempList.Clear();

                                        await Task.Delay(7);
                                        tempList.Add(propertiesList[i]);
                                    }
                                }
                                // Flushes the final run of contracts after the loop.
                                if (tempList?.Count > 0)
                                {
                                    switch (Properties.Count)
                                    {
                                        case 0:
                                            await Task.Delay(10);
                                            Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["imov_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                            break;

                                        default:
                                            if (Properties[Properties.Count - 1].Title == tempList[tempList.Count - 1]["imov_cond"].ToString())
                                            {
                                                Properties[Properties.Count - 1].AddRange(tempList);
                                            }
                                            else
                                            {
                                                await Task.Delay(10);
                                                Properties.Add(new PropertiesGroup(tempList[tempList.Count - 1]["imov_cond"].ToString(), "", new RangeObservableCollection<JObject>(tempList)));
                                            }
                                            break;
                                    }
                                    tempList.Clear();
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a missing key in the response, is only written to the
                    // console. Groups already added stay in the list.
                    Console.WriteLine(e);
                }
                // Always reached after the try block, so the loading indicators clear even after
                // an error.
                IsBusy = false;
                IsRefreshing = false;
            });
        }

        // Abre um diálogo com as opções de um imóvel
        private async void Expand(JObject property)
        {
            // Opens the item options dialog. After it closes, PopupId picks the target screen: 0
            // opens details, 1 occurrences, 2 documents and 3 actions. Any other value does
            // nothing.
            await RunNavTaskAsync(async () =>
             {
                 // The dialog is always built with ProfilesEnum.Fiador, whatever the current
                 // profile is.
                 var modalPage = new CustomDialogNavigation((int)DialogListParam.MyPropertiesSalesItem, ProfilesEnum.Fiador, true, false);
                 // Each call creates a new dialog page, so each handler belongs to its own page.
                 modalPage.Disappearing += async (sender, args) =>
                 {
                     // PopupId is read only after this delay has passed.
                     await Task.Delay(20);

                     switch (PopupId)
                     {
                         case 0:
                             ContractDetails(property);
                             break;

                         case 1:
                             Occurrence(property);
                             break;

                         case 2:
                             Documents(property);
                             break;

                         case 3:
                             Actions(property);
                             break;
                     }
                 };
                 await Application.Current.MainPage.Navigation.PushModalAsync(modalPage);
             });
        }

        // Abre tela para solicitar carnês de um imóvel específico
        private async void ContractPerUnit()
        {
            // Navigation uses the currently selected item. Clearing it afterwards raises
            // OnSelectedPropertyChanged with null, which is ignored.
            await Shell.Current.Navigation.PushAsync(new ContractPerUnitPage(SelectedProperty, ParameterProfile));
            SelectedProperty = null;
        }

        // Abre a tela de detalhes de um imóvel
        private async void ContractDetails(JObject property)
        {
            // Overwrites the list's medium address on the same JObject with the full address,
            // including district, city and state, built from the "end_*" keys.
            property["endereco_completo"] = JObjectHelper.FullAddress(
                property["end"], property["end_num"], property["end_comp"], property["end_unid"], property["end_bairro"],
                property["end_cidade"], property["end_estado"]);

            await Shell.Current.Navigation.PushAsync(new ContractDetailsPage(property));
        }

        // Abre a tela de documentos de um imóvel
        private async void Documents(JObject contract)
        {
            // Passes the profile so the documents page can tell which profile opened it.
            await Shell.Current.Navigation.PushAsync(new DocumentsPage(contract, ParameterProfile));
        }

        // Abre a tela de ocorrências de um imóvel
        private async void Occurrence(JObject contract)
        {
            // Passes the profile along with the contract, as Documents does.
            await Shell.Current.Navigation.PushAsync(new OccurrencePage(contract, ParameterProfile));
        }

        // Abre a tela de ações de um imóvel
        private async void Actions(JObject contract)
        {
            await Shell.Current.Navigation.PushAsync(new ActionsPage(contract));
        }

        // Abre um diálogo com todos os tipos de relatório disponíveis
        private async void Reports()
        {
            // Opens the report type dialog for the current profile. After it closes, PopupId
            // selects the report: 0 accountability, 1 extract and 2 DIMOB.
            await RunNavTaskAsync(async () =>
            {
                // Unlike Expand, this dialog receives the actual current profile.
                var modalPage = new CustomDialogNavigation((int)DialogListParam.MyPropertiesReports, (ProfilesEnum)ParameterProfile, true, false);
                modalPage.Disappearing += new EventHandler(async (object sender, System.EventArgs args) =>
                {
                    await Task.Delay(20);

                    switch (PopupId)
                    {
                        #region Prestação de contas

                        case 0:
                            // An empty accountability URL, including one from a load that never
                            // succeeded, shows a 3-second "Indisponível" toast instead of opening
                            // a page.
                            if (!string.IsNullOrEmpty(UrlAccountability))
                            {
                                string clientType = "";
                                // Imobiliaria and Proprietario send tipo_cli=2 and Inquilino sends
                                // tipo_cli=1. Other profiles add nothing. The value is appended
                                // with "&", so the stored URL must already contain a query string.
                                if (ParameterProfile == (int)ProfilesEnum.Imobiliaria || ParameterProfile == (int)ProfilesEnum.Proprietario)
                                {
                                    clientType = "&tipo_cli=2";
                                }
                                else if (ParameterProfile == (int)ProfilesEnum.Inquilino)
                                {
                                    clientType = "&tipo_cli=1";
                                }
                                // The report opens as a modal on the application's main page
                                // instead of a Shell push.
                                await Application.Current.MainPage.Navigation.PushModalAsync(new CustomReportPage(UrlAccountability + clientType));
                            }
                            else
                            {
                                await Shell.Current.DisplayToastAsync("Indisponível", 3000);
                            }
                            break;

                        #endregion Prestação de contas

                        #region Extrato

                        case 1:
                            // Unlike the other reports, the extract URL is built from the user by
                            // ApiRequest instead of coming from the loaded list.
                            var url = ApiRequest.GetExtractUrl(User);
                            await Application.Current.MainPage.Navigation.PushModalAsync(new CustomReportPage(url));
                            break;

                        #endregion Extrato

                        #region Dimob

                        case 2:
                            // Fiador uses the tenant DIMOB URL without a tipo_cli parameter. Every
                            // other profile uses the realtor DIMOB URL with the same client type
                            // rule as accountability.
                            if (ParameterProfile == (int)ProfilesEnum.Fiador)
                            {
                                if (!string.IsNullOrEmpty(UrlDimobTenant))
                                {
                                    // Opens the DIMOB report through a page that takes the base
                                    // URL.
                                    await Application.Current.MainPage.Navigation.PushModalAsync(new CustomDialogReportYearPage(UrlDimobTenant));
                                }
                                else
                                {
                                    await Shell.Current.DisplayToastAsync("Indisponível", 3000);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(UrlDimobRealtor))
                                {
                                    string clientType = "";
                                    // Same mapping as accountability: 2 for Imobiliaria and
                                    // Proprietario, 1 for Inquilino, and nothing for the others.
                                    if (ParameterProfile == (int)ProfilesEnum.Imobiliaria || ParameterProfile == (int)ProfilesEnum.Proprietario)
                                    {
                                        clientType = "&tipo_cli=2";
                                    }
                                    else if (ParameterProfile == (int)ProfilesEnum.Inquilino)
                                    {
                                        clientType = "&tipo_cli=1";
                                    }

                                    await Application.Current.MainPage.Navigation.PushModalAsync(new CustomDialogReportYearPage(UrlDimobRealtor + clientType));
                                }
                                else
                                {
                                    await Shell.Current.DisplayToastAsync("Indisponível", 3000);
                                }
                            }
                            break;

                            #endregion Dimob
                    }
                });
                await Application.Current.MainPage.Navigation.PushModalAsync(modalPage);
            });
        }

        /// <summary>
        /// The toolkit calls this whenever SelectedProperty changes. Only a non-null value triggers
        /// navigation.
        /// </summary>
        partial void OnSelectedPropertyChanged(JObject value)
        {
            if (value != null)
            {
                ContractPerUnit();
            }
        }

        /// <summary>
        /// Runs when navigation delivers a "PopupSender" query value. An empty value returns at
        /// once, which also covers the reset below.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value)) { return; }

            // The TryParse result is ignored. A value that fails to parse leaves the enum at its
            // default.
            Enum.TryParse(value, out DialogListParam dialogListParam);

            switch (dialogListParam)
            {
                case DialogListParam.MyProperties:
                    // For the profile dialog, PopupId carries the new profile id and PopupText its
                    // name. Both are assigned before ChangeList, because ChangeList and Load read
                    // ParameterProfile.
                    ParameterProfile = PopupId;
                    ProfileName = PopupText;
                    // The sender is reset to empty so that a later result from the same dialog is
                    // still a change and reaches this handler again.
                    PopupSender = string.Empty;

                    ChangeList();
                    break;
            }
        }
    }
}
