/*
 * Shows a paged list of occurrences, narrowed to the contract it was built with when there is one,
 * and routes creating or opening an occurrence. Load appends one page of results with their
 * display keys. The page counter, the lastPage flag and the IsBusy checks keep LoadMore and Reload
 * from overlapping or running past the end. Reload starts again from page 1 after an
 * UpdateOccurrencesMessage. A tapped row opens its details; the create command goes straight to
 * the form when there is a contract and to the options page otherwise.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Services;
using SysaVo.Views.Occurrence;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Occurrence
{
    /// <summary>
    /// The user's occurrences, all of them or those of one property or contract, a page at a time.
    /// The list reloads when an occurrence is created or answered (UpdateOccurrencesMessage).
    /// </summary>
    public partial class OccurrenceViewModel : BaseViewModel
    {
        public JObject Contract { get; }

        public Command LoadMoreCommand { get; }
        public Command CreateOccurrenceCommand { get; }

        [ObservableProperty]
        ObservableCollection<JObject> occurrences = new();

        [ObservableProperty]
        JObject selectedOccurrence;

        [ObservableProperty]
        string totalOccurrences;

        private readonly int profile;

        // Pages are numbered from 1.
        private int page = 1;

        /// <summary>
        /// Set once a request returns no rows; LoadMore then does nothing until Reload clears it.
        /// </summary>
        private bool lastPage = false;

        public OccurrenceViewModel(JObject contract, int profile)
        {
            Contract = contract;
            this.profile = profile;

            LoadMoreCommand = new Command(LoadMore);
            CreateOccurrenceCommand = new Command(CreateOccurrence);

            // The messenger holds this view model weakly, so registering does not keep it alive.
            // The reload changes bound collections, so it is dispatched to the main thread.
            WeakReferenceMessenger.Default.Register<OccurrenceViewModel, UpdateOccurrencesMessage>(this, (recipient, message) =>
            {
                Device.BeginInvokeOnMainThread(recipient.Reload);
            });
        }

        public override async void Init()
        {
            await RunTaskAsync(Load);
        }

        public override async void Reload()
        {
            // A message that arrives while a load is running is dropped, not queued.
            if (IsBusy)
                return;

            page = 1;
            lastPage = false;
            Occurrences.Clear();
            await RunTaskAsync(Load);
        }

        private async void LoadMore()
        {
            if (IsBusy || lastPage)
                return;

            // The counter advances before the request; if that page comes back empty, lastPage
            // stops further calls and the counter stays one past the last page that had rows.
            page++;
            await RunTaskAsync(Load);
        }

        private async Task Load()
        {
            var ret = await ApiRequest.ListOccurrence(User, Contract, page);

            if (ret != null && ret["ocorrencias"] is JArray list && list.Count > 0)
            {
                foreach (JObject occurrence in list)
                {
                    // Rows that carry only the contract's id parts get a code such as "40-1-9",
                    // built from contrato_id, contrato_sequencia and contrato_digito.
                    if (!JObjectHelper.GetVisibility(occurrence["contract"]) && JObjectHelper.GetVisibility(occurrence["contrato_id"]))
                    {
                        occurrence["contract"] = $"{occurrence["contrato_id"]}-{occurrence["contrato_sequencia"]}-{occurrence["contrato_digito"]}";
                    }
                    occurrence["contract_"] = JObjectHelper.GetVisibility(occurrence["contract"]);
                    occurrence["endereco_completo_"] = JObjectHelper.GetVisibility(occurrence["endereco_completo"]);
                    Occurrences.Add(occurrence);
                }

                // The server's total, under either key, takes priority; without one, the count of
                // rows loaded so far is shown, so it grows page by page.
                var total = ret["total"] ?? ret["total_ocorrencias"];
                TotalOccurrences = JObjectHelper.GetVisibility(total) ? $"{total}" : $"{Occurrences.Count}";
            }
            else
            {
                lastPage = true;
                // Keeps any total already set, so only a list that has never shown a total gets
                // the row count here, e.g. "0" when the first page is empty.
                TotalOccurrences ??= $"{Occurrences.Count}";
            }

            Loaded = true;
        }

        private async void CreateOccurrence()
        {
            await RunNavTaskAsync(async () =>
            {
                // Without a contract the user first chooses between a contract and other matters.
                if (Contract != null)
                {
                    await Shell.Current.Navigation.PushAsync(new CreateOccurrencePage(Contract, profile));
                }
                else
                {
                    await Shell.Current.Navigation.PushAsync(new OccurrenceOptionsPage(profile));
                }
            });
        }

        partial void OnSelectedOccurrenceChanged(JObject value)
        {
            if (value == null)
                return;

            OpenOccurrence(value);
        }

        private async void OpenOccurrence(JObject occurrence)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(occurrence));
            });
            // Clearing the selection lets the same occurrence be opened again.
            SelectedOccurrence = null;
        }
    }
}
