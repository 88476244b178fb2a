using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Properties
{
    /// <summary>
    /// The actions (visits, contacts) recorded on one of the owner's properties, a page at a time.
    /// </summary>
    public partial class ActionsViewModel : BaseViewModel
    {
        public JObject Contract { get; }

        public Command LoadMoreCommand { get; }

        [ObservableProperty]
        ObservableCollection<JObject> actionsList = new();

        // Starts true so the empty state stays hidden until the first page has arrived.
        [ObservableProperty]
        bool hasActions = true;

        // Pages are numbered from 1.
        private int page = 1;

        private bool lastPage = false;

        public ActionsViewModel(JObject contract)
        {
            Contract = contract;
            LoadMoreCommand = new Command(LoadMore);
        }

        public override async void Init()
        {
            await RunTaskAsync(Load);
        }

        private async void LoadMore()
        {
            if (IsBusy || lastPage)
                return;

            page++;
            await RunTaskAsync(Load);
        }

        private async System.Threading.Tasks.Task Load()
        {
            var actions = await ApiRequest.GetActions(Contract, page);

            if (actions == null || actions.Count == 0)
            {
                lastPage = true;
            }
            else
            {
                foreach (JObject action in actions)
                {
                    ActionsList.Add(action);
                }
            }

            HasActions = ActionsList.Count > 0;
        }
    }
}
