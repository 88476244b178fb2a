using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// The leads of one building in one funnel stage, 30 at a time. Choosing one opens its
    /// service.
    /// </summary>
    public partial class LeadsViewModel : BaseViewModel
    {
        private const int RequestsPerPage = 30;

        private readonly JObject building;
        private readonly JObject funnel;

        /// <summary>Number of pages loaded so far; the next load asks for this page.</summary>
        private int page = 0;

        [ObservableProperty]
        private RangeObservableCollection<JObject> leads = new();

        [ObservableProperty]
        private int totalLeads;

        [ObservableProperty]
        private JObject selectedLead;

        public Command LoadMoreCommand { get; }

        public LeadsViewModel(JObject building, JObject funnel)
        {
            this.building = building;
            this.funnel = funnel;

            LoadMoreCommand = new Command(LoadMore);
        }

        public override void Init()
        {
            LoadMore();
        }

        private async void LoadMore()
        {
            // Once the whole stage is loaded, reaching the end of the list asks for nothing more.
            if (page > 0 && Leads.Count >= TotalLeads)
                return;

            await RunTaskAsync(async () =>
            {
                // GetLeadsList may change the funnel it is given ("Não informado" is sent with an
                // empty name), so each request gets a copy.
                JObject apiResult = await ApiRequest.GetLeadsList(User, building, (JObject)funnel.DeepClone(), page, RequestsPerPage);
                if (apiResult == null)
                    return;

                JToken list = apiResult["leads"];
                if (list is not JArray)
                    list = apiResult.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();

                var newLeads = new List<JObject>();
                foreach (JObject item in (list as JArray ?? new JArray()).OfType<JObject>())
                {
                    var closed = $"{item["aberta_fechada"]}" == "FECHADA";
                    item["is_closed_"] = closed;
                    if (!JObjectHelper.GetVisibility(item["status"]))
                        item["status"] = closed ? "Fechado" : "Aberto";
                    // A full date-time from the server is shown as date and time; text it
                    // can't read is shown as sent.
                    var date = JObjectHelper.DateParser(item["data"]);
                    if (!JObjectHelper.GetVisibility(item["hora"]))
                        item["hora"] = JObjectHelper.TimeParser(item["data"]);
                    if (date != string.Empty)
                        item["data"] = date;
                    item["temperatura_nome_"] = JObjectHelper.GetVisibility(item["temperatura_nome"]);
                    if (item["tot_releases"] == null)
                        item["tot_releases"] = 0;
                    newLeads.Add(item);
                }

                TotalLeads = int.TryParse($"{apiResult["total"]}", out int total) ? total : Leads.Count + newLeads.Count;
                Leads.AddRange(newLeads);
                page++;
            });
        }

        private async void LeadDetails()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new LeadsDetailsPage(SelectedLead));
            });
            // Clearing the selection lets the same lead be opened again; null is ignored below.
            SelectedLead = null;
        }

        partial void OnSelectedLeadChanged(JObject value)
        {
            if (value != null)
                LeadDetails();
        }
    }
}
