/*
 * Loads the customer services returned by ApiRequest.CustomerServiceClientList for the current
 * Open value. It adds display keys to each item and replaces the whole list at once. The filter
 * command opens a dialog seeded with Open. The dialog's result arrives through the PopupResultId
 * and PopupSender query properties, and a CustomerServiceFilter sender triggers a reload with the
 * new Open. Selecting an item opens its details and then clears the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SysaVo.ViewModels.Realtor
{
    [QueryProperty(nameof(Open), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class TalkViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray customerServiceList;

        /// <summary>
        /// Starts at 1 and is overwritten by the PopupResultId query property when the filter
        /// dialog returns.
        /// </summary>
        [ObservableProperty]
        private int open = 1;

        [ObservableProperty]
        private JObject selectedService;

        [ObservableProperty]
        private string popupSender;

        public Command ShowFilterCommand { get; }

        public TalkViewModel()
        {
            ShowFilterCommand = new Command(ShowFilter);

            RefreshCommand = new Command(Refresh);
        }

        private void Refresh()
        {
            IsRefreshing = true;
            Init();
        }

        /// <summary>
        /// No guard against overlapping calls; each successful call replaces the list with a
        /// freshly fetched array whose items are edited in place.
        /// </summary>
        public override async void Init()
        {
            IsBusy = !IsRefreshing;
            JArray apiResult = await ApiRequest.CustomerServiceClientList(User, Open);
            if (apiResult != null)
            {
                foreach (JObject item in apiResult)
                {
                    item["tipo_lve"] = "";
                    item["tipo_lve"] = item["locacao_venda"].ToString() == "L" ? "Locação" : item["tipo_lve"];
                    item["tipo_lve"] = item["locacao_venda"].ToString() == "V" ? "Comprar" : item["tipo_lve"];
                    item["tipo_lve"] = item["locacao_venda"].ToString() == "E" ? "Empreendimento" : item["tipo_lve"];
                    // Uses the commercial name when GetVisibility accepts it, and otherwise keeps
                    // usuario_nome.
                    item["usuario_nome"] = JObjectHelper.GetVisibility(item["usuario_nome_comercial"]) ? item["usuario_nome_comercial"] : item["usuario_nome"];
                    // Computed before valor is replaced by its currency text, so the flag reflects
                    // the raw value.
                    item["valor_"] = JObjectHelper.GetVisibilityFilterZero(item["valor"]);
                    item["valor"] = JObjectHelper.CurrencyFormat(item["valor"]);
                    // True only when aberta_fechada is exactly "FECHADA".
                    item["isclosed"] = item["aberta_fechada"].ToString() == "FECHADA";
                    item["data_fim"] = JObjectHelper.DateParser(item["data_fim"]);
                    item["dormitorios_"] = JObjectHelper.GetVisibilityFilterZero(item["dormitorios"]);
                    item["garagens_"] = JObjectHelper.GetVisibilityFilterZero(item["garagens"]);
                }
                // When the request returns null, the previous list stays on screen.
                CustomerServiceList = apiResult;
            }
            // Loaded is set even when the request returned nothing.
            Loaded = true;
            IsBusy = false;
            IsRefreshing = false;
        }
         
        private async void ShowFilter()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.CustomerServiceFilter, Open));
            });
        }

        private async void ServiceDetails()
        {
            await Shell.Current.Navigation.PushAsync(new ServiceDetailsPage(SelectedService));
            SelectedService = null;
        }

        partial void OnSelectedServiceChanged(JObject value)
        {
            if(value != null)
            {
                ServiceDetails();
            }
        }

        partial void OnPopupSenderChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // If parsing fails, the out value is the enum's default value; only
                // CustomerServiceFilter leads to a reload.
                DialogListParam.TryParse(value, out DialogListParam dialogListParam);
                switch (dialogListParam)
                {
                    case DialogListParam.CustomerServiceFilter:
                        Init();
                        break;
                }
                // Clearing the sender lets the same value raise a change next time; the clear
                // itself fails the empty check and does nothing.
                PopupSender = string.Empty;
            }
        }
    }
}
