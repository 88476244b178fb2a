/*
 * Loads and presents one contract installment and its events, with the amounts signed to suit the
 * user's profile, and offers payment and report actions through modal dialogs. The constructor
 * sets up the contract code and the reports-menu visibility. Init fetches the details and fills
 * Installment, the Show flags and Events, which the command handlers then read, so they expect
 * Init to have loaded data first. Dialog choices come back through the PopupResultId and
 * PopupSender query values: OnPopupSenderChanged handles the payment dialog, and a Disappearing
 * handler handles the reports dialog.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class InstallmentsPerContractViewModel : BaseViewModel
    {
        /// <summary>
        /// Same JObject reference the caller passed in, so the "codigo" key added in the
        /// constructor is visible to the caller too; it is also sent to the details request.
        /// </summary>
        public JObject Contract { get; }
        
        /// <summary>
        /// Replaced in Init by the "parcela_dados" object, then extended with computed keys; the
        /// Show flags, commands and dialogs all read their URLs and codes from it.
        /// </summary>
        [ObservableProperty]
        private JObject installment;
        
        [ObservableProperty]
        private bool expanded = false;

        [ObservableProperty]
        private bool isTenant = false;

        /// <summary>
        /// Rebuilt as a new collection on every Init call rather than cleared.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<JObject> events;

        [ObservableProperty]
        private bool showBankSlip = false;

        [ObservableProperty]
        private bool showInvoice = false;

        [ObservableProperty]
        private bool showExtract = false;

        /// <summary>
        /// Set only in the constructor; any profile value outside the switch leaves it false.
        /// </summary>
        [ObservableProperty]
        private bool showReportsMenu;

        /// <summary>
        /// Index chosen in a dialog; read by OnPopupSenderChanged and by the reports dialog's
        /// Disappearing handler.
        /// </summary>
        [ObservableProperty]
        private int popupId;

        [ObservableProperty]
        private string popupSender;

        public Command OpenBankSlipCommand { get; }

        public Command ReportsCommand { get; }

        private readonly int selectedProfile;

        public InstallmentsPerContractViewModel(JObject jObject, int profile)
        {
            this.Contract = jObject;
            // For example, cod 12, seq 3 and dig 7 give "12-3-7"; a missing key interpolates as
            // empty, giving "12--7".
            this.Contract["codigo"] = $"{this.Contract["cod"]}-{this.Contract["seq"]}-{this.Contract["dig"]}";
            this.selectedProfile = profile;

            this.OpenBankSlipCommand = new Command(this.OpenBankSlip);
            this.ReportsCommand = new Command(this.Reports);

            //Visibility of the report button

            switch (profile)
            {
                case (int)ProfilesEnum.Auditor:
                    this.ShowReportsMenu = true;
                    break;

                case (int)ProfilesEnum.Landlord:
                    this.ShowReportsMenu = true;
                    break;

                case (int)ProfilesEnum.Supplier:
                    this.ShowReportsMenu = false;
                    break;

                case (int)ProfilesEnum.Tenant:
                    this.ShowReportsMenu = false;
                    break;

                case (int)ProfilesEnum.Authorized:
                    this.ShowReportsMenu = true;
                    break;
            }
        }
        public override async void Init()
        {
            this.IsBusy = true;
            // IsBusy stays true across the request; a null result skips all loading and only
            // clears IsBusy.
            var installmentDetails = await ApiRequest.GetContractInstallmentDetails(this.User, this.Contract, this.selectedProfile);

            if (installmentDetails is not null)
            {
                // Deserializing the text form yields a separate JObject from the one inside
                // installmentDetails.
                this.Installment = JsonConvert.DeserializeObject<JObject>(installmentDetails["parcela_dados"].ToString());

                // A missing or JSON-null block flag becomes 0, so the int cast on the next line
                // does not throw.
                this.Installment["parc_oco_bloc_bol"] = this.Installment["parc_oco_bloc_bol"] is null || this.Installment["parc_oco_bloc_bol"].Type == JTokenType.Null ? (JToken)0 : this.Installment["parc_oco_bloc_bol"];

                // The slip counts as available only when parc_bol_disp is "3" and the block flag
                // is 0; "3" with a flag of 1 gives false.
                bool bankSlipAvailable = this.Installment["parc_bol_disp"] != null && this.Installment["parc_bol_disp"].ToString() == "3" && (int)this.Installment["parc_oco_bloc_bol"] == 0;

                // The payer side shows debit minus credit: debits of 500 and credits of 120 give a
                // total of 380.
                if (this.selectedProfile is (int)ProfilesEnum.Tenant or (int)ProfilesEnum.Supplier)
                {
                    this.Installment["parc_evt_vlr_tot"] = (decimal)this.Installment["parc_evt_vlr_tot_deb"] - (decimal)this.Installment["parc_evt_vlr_tot_cred"];
                    this.ShowBankSlip = bankSlipAvailable;
                    this.IsTenant = true;
                }

                if (this.selectedProfile is (int)ProfilesEnum.Landlord or (int)ProfilesEnum.Authorized)
                {
                    // The receiving side reverses the sign: the same 500 and 120 give -380. The
                    // invoice also needs parc_nfe_disp other than "0", and the extract needs
                    // parc_ext_disp exactly "1".
                    this.Installment["parc_evt_vlr_tot"] = (decimal)this.Installment["parc_evt_vlr_tot_cred"] - (decimal)this.Installment["parc_evt_vlr_tot_deb"];
                    this.ShowInvoice = bankSlipAvailable && this.Installment["parc_nfe_disp"] != null && this.Installment["parc_nfe_disp"].ToString() != "0";
                    this.ShowExtract = bankSlipAvailable && this.Installment["parc_ext_disp"] != null && this.Installment["parc_ext_disp"].ToString() == "1";
                }

                // The key changes above do not go through the property setter, so bindings are
                // told to re-read Installment.
                this.OnPropertyChanged(nameof(this.Installment));

                List<JObject> events = JsonConvert.DeserializeObject<List<JObject>>(installmentDetails["eventos_parcela"].ToString());
                this.Events = new ObservableCollection<JObject>();

                // If deserialization yields a null list, the comparison with a null count is false
                // and no events are added.
                for (int i = 0; i < events?.Count; i++)
                {
                    if (this.selectedProfile is (int)ProfilesEnum.Tenant or (int)ProfilesEnum.Supplier)
                    {
                        // The two flags are set as opposites, and evt_vlr uses the same sign rule
                        // as the installment total; an Auditor profile matches neither branch, so
                        // its events are added without these keys.
                        events[i]["evt_vlr_inq_"] = true;
                        events[i]["evt_vlr_prop_"] = false;
                        events[i]["evt_vlr"] = (decimal)events[i]["evt_vlr_deb"] - (decimal)events[i]["evt_vlr_cred"];
                    }

                    if (this.selectedProfile is (int)ProfilesEnum.Landlord or (int)ProfilesEnum.Authorized)
                    {
                        events[i]["evt_vlr_inq_"] = false;
                        events[i]["evt_vlr_prop_"] = true;
                        events[i]["evt_vlr"] = (decimal)events[i]["evt_vlr_cred"] - (decimal)events[i]["evt_vlr_deb"];
                    }

                    this.Events.Add(events[i]);
                }

                // Expanded is set only after a successful load.
                this.Expanded = true;
            }

            this.IsBusy = false;
        }

        private async void OpenBankSlip()
        {
            // This object is handed to the payment dialog; pix_ records whether a PIX code is
            // present.
            var payment = new JObject
            {
                ["url_boleto"] = this.Installment["parc_url_bol"],
                ["url_pix_copia_cola"] = this.Installment["parc_pix_copia_cola"],
                ["regra_senha"] = this.Installment["parc_regra_senha"],
                ["pix_"] = JObjectHelper.GetVisibility(this.Installment["parc_pix_copia_cola"])
            };

            // Without a PIX code or a password rule there is nothing to choose: the slip opens.
            if (!(bool)payment["pix_"] && !JObjectHelper.GetVisibility(payment["regra_senha"]))
            {
                this.BankSlip();
                return;
            }

            await RunNavTaskAsync(async () =>
            {
                // The dialog's choice comes back later through PopupSender and PopupId, not as a
                // return value.
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogPayment(payment));
            });
        }

        private async void BankSlip()
        {
            try
            {
                // Any failure to open the URL is swallowed, and the user sees nothing.
                await Launcher.OpenAsync(this.Installment["parc_url_bol"].ToString());
            }
            catch
            {
                return;
            }
        }

        private async void Pix()
        {
            // The toast confirming the copy shows for 3000 ms.
            await Clipboard.SetTextAsync(this.Installment["parc_pix_copia_cola"].ToString());
            await Shell.Current.DisplayToastAsync("Código PIX copiado", 3000);
        }

        /// <summary>
        /// The payment dialog returns its choice with the BankSlipPix sender: 0 opens the slip,
        /// 1 copies the PIX code.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            // The parse result is ignored; a value that does not parse leaves the enum at its
            // default.
            Enum.TryParse(value, out DialogListParam dialogListParam);

            if (dialogListParam == DialogListParam.BankSlipPix)
            {
                switch (this.PopupId)
                {
                    // PopupId values other than 0 and 1 do nothing.
                    case 0:
                        this.BankSlip();
                        break;

                    case 1:
                        this.Pix();
                        break;
                }
            }

            // Lets the same sender trigger this again next time.
            this.PopupSender = string.Empty;
        }

        private async void Reports()
        {
            await RunNavTaskAsync(async () =>
            {
                // The reports dialog gets the user's profile and the InstallmentReports list.
                var modalPage = new CustomDialogNavigation((int)DialogListParam.InstallmentReports, (ProfilesEnum)selectedProfile, true, false);

                // Subscribed before the push so the choice is read once the dialog closes.
                modalPage.Disappearing += async (sender, args) =>
                {
                    //Awaiting data transfer
                    await Task.Delay(20);

                    switch (this.PopupId)
                    {
                        case 0: //Extract
                            // Each URL opens only when GetVisibility accepts it; otherwise an
                            // "Indisponível" toast shows for 3000 ms.
                            if (JObjectHelper.GetVisibility(this.Installment["parc_url_ext"]))
                            {
                                await Launcher.OpenAsync(this.Installment["parc_url_ext"].ToString());
                            }
                            else
                            {
                                await Shell.Current.DisplayToastAsync("Indisponível", 3000);
                            }
                            break;

                        case 1: //Invoice
                            if (JObjectHelper.GetVisibility(this.Installment["parc_url_nfe"]))
                            {
                                await Launcher.OpenAsync(this.Installment["parc_url_nfe"].ToString());
                            }
                            else
                            {
                                await Shell.Current.DisplayToastAsync("Indisponível", 3000);
                            }
                            break;
                    }
                };

                // Pushed on the MainPage navigation stack, whereas the payment dialog uses
                // Shell.Current.Navigation.
                await Application.Current.MainPage.Navigation.PushModalAsync(modalPage);
            });
        }
    }
}
