/*
 * Lists one kind of option for ticking, loaded from the API for that kind and grouped for display.
 * A separate selection list survives each reload. Rows and groups report ticks through
 * ListOptionSelectionMessage and ListOptionGroupSelectionMessage, each fed to Toggle. ApplyFilter
 * sends a copy of the selection back before closing. The messenger registrations end either when
 * the view disappears or when the filter is applied.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Filter
{
    /// <summary>
    /// Search and tick condominiums, property types, neighbourhoods or cities for the properties
    /// filter. The ticked options go back to the filter page in a ListOptionFilterMessage.
    /// </summary>
    public partial class ListOptionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Chooses the endpoint, the grouping key and the header used by LoadAsync.
        /// </summary>
        readonly ListOptionsEnum param;
        readonly PropertiesFilterTypeEnum propertiesFilterType;
        readonly bool rent;

        /// <summary>
        /// Ticked options, kept across searches, starting with the ones already in the filter.
        /// </summary>
        readonly List<ListOption> selected;

        [ObservableProperty]
        bool showSearch;

        [ObservableProperty]
        string searchText;

        [ObservableProperty]
        ObservableCollection<ListOptionsGroup> listOptions = new ObservableCollection<ListOptionsGroup>();

        public Command SearchCommand { get; }
        public Command ApplyFilterCommand { get; }

        public IReadOnlyList<ListOption> Selected => selected;

        public ListOptionsViewModel(ListOptionsEnum param, List<ListOption> listOptions, PropertiesFilterTypeEnum propertiesFilterType, bool rent)
        {
            this.param = param;
            this.propertiesFilterType = propertiesFilterType;
            this.rent = rent;
            // Copied, so ticks here leave the filter page's list unchanged until ApplyFilter sends
            // the new one.
            selected = listOptions != null ? new List<ListOption>(listOptions) : new List<ListOption>();

            // Condominiums and neighbourhoods are searched on the server; types and cities are
            // short lists.
            ShowSearch = param == ListOptionsEnum.Condominium || param == ListOptionsEnum.Neighbourhood;

            // A search reloads with the current SearchText. For types and cities the text is never
            // sent to the API.
            SearchCommand = new Command(async () => await LoadAsync());
            ApplyFilterCommand = new Command(ApplyFilter);

            WeakReferenceMessenger.Default.Register<ListOptionSelectionMessage>(this, (recipient, message) => Toggle(message.Value));
            WeakReferenceMessenger.Default.Register<ListOptionGroupSelectionMessage>(this, (recipient, message) =>
            {
                foreach (var option in message.Value)
                {
                    Toggle(option);
                }
            });
        }

        public override async void Init()
        {
            await LoadAsync();
        }

        public override void ViewDisappearing()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        public async Task LoadAsync()
        {
            await RunTaskAsync(async () =>
            {
                JArray items = null;
                // A null groupKey puts every item into one group named after the title.
                // Neighbourhoods group by cidade and types by tipo_mae.
                string groupKey = null;
                string title = "";

                switch (param)
                {
                    case ListOptionsEnum.Condominium:
                        // A null response or a missing array key gives null items, which become an
                        // empty list further down.
                        items = (await ApiRequest.PropertiesCondominium(User, SearchText, rent, propertiesFilterType))?["condominios"] as JArray;
                        title = "Condomínios";
                        break;
                    case ListOptionsEnum.Neighbourhood:
                        items = (await ApiRequest.PropertiesNeighbourhoods(User, SearchText, rent, propertiesFilterType))?["bairros"] as JArray;
                        groupKey = "cidade";
                        title = "Bairros";
                        break;
                    case ListOptionsEnum.Type:
                        items = await ApiRequest.PropertiesTypes();
                        groupKey = "tipo_mae";
                        title = "Tipos";
                        break;
                    case ListOptionsEnum.City:
                        items = await ApiRequest.PropertiesCities(User, rent);
                        title = "Cidades";
                        break;
                }

                var groups = new ObservableCollection<ListOptionsGroup>();
                // For example, neighbourhoods with cidade A, A and B give two groups: A with two
                // rows and B with one.
                foreach (var group in (items ?? new JArray()).GroupBy(item => groupKey == null ? title : $"{item[groupKey]}"))
                {
                    var options = new ObservableCollection<ListOption>();
                    foreach (var item in group)
                    {
                        var option = new ListOption
                        {
                            Id = $"{item["id"]}",
                            Text = $"{item["nome"]}",
                            // A type's parent id goes to the search as id_tipo_mae[].
                            IdParent = param == ListOptionsEnum.Type ? $"{item["id_tipo_mae"]}" : null
                        };
                        // Rows are rebuilt on each load, so a tick is restored by matching Id and
                        // IdParent against the kept selection.
                        option.IsChecked = Find(option) != null;
                        options.Add(option);
                    }
                    // Items lacking the group field share an empty key, and that group is shown
                    // under the title instead.
                    groups.Add(new ListOptionsGroup(string.IsNullOrEmpty(group.Key) ? title : group.Key, options));
                }

                ListOptions = groups;
            });
        }

        /// <summary>
        /// A null IdParent and an empty one count as equal, so options other than types match on Id
        /// alone.
        /// </summary>
        ListOption Find(ListOption option)
        {
            return selected.FirstOrDefault(s => s.Id == option.Id && (s.IdParent ?? "") == (option.IdParent ?? ""));
        }

        /// <summary>
        /// Goes by the option's own IsChecked. A checked option already selected, or an unchecked
        /// one not selected, changes nothing, so repeated messages never add duplicates.
        /// </summary>
        void Toggle(ListOption option)
        {
            var existing = Find(option);
            if (option.IsChecked && existing == null)
            {
                selected.Add(option);
            }
            else if (!option.IsChecked && existing != null)
            {
                // The stored match is removed. It may be an object from an earlier load or from
                // the filter page, not the row that was sent.
                selected.Remove(existing);
            }
        }

        async void ApplyFilter()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
            // A fresh copy is sent, so later changes to selected cannot reach the filter page's
            // list.
            WeakReferenceMessenger.Default.Send(new ListOptionFilterMessage(new List<ListOption>(selected)));
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
