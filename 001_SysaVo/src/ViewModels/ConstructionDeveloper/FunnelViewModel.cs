using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// The leads funnel of one building: the stages in progress and the discarded ones, each
    /// with its lead count. Choosing a stage opens its leads.
    /// </summary>
    public partial class FunnelViewModel : BaseViewModel
    {
        /// <summary>
        /// Height of one stage of a chart; every stage gets the same band (TotalRange 1), and its
        /// label says how many leads it holds.
        /// </summary>
        private const double StageHeight = 56;

        [ObservableProperty]
        private JObject building;

        [ObservableProperty]
        private int funnelTotal;

        [ObservableProperty]
        private double funnelHeight;

        [ObservableProperty]
        private List<FunnelChart> funnel;

        [ObservableProperty]
        private Color selectedColor;

        [ObservableProperty]
        private int selectedIndex = -1;

        [ObservableProperty]
        private int disabledFunnelTotal;

        [ObservableProperty]
        private double disabledFunnelHeight;

        [ObservableProperty]
        private List<FunnelChart> disabledFunnel;

        [ObservableProperty]
        private Color disabledSelectedColor;

        [ObservableProperty]
        private int disabledSelectedIndex = -1;

        /// <summary>Segment colours of each chart, in stage order.</summary>
        public List<Color> Colors { get; private set; } = new List<Color>();
        public List<Color> DisabledColors { get; private set; } = new List<Color>();

        /// <summary>Set by the page; it applies Colors and DisabledColors to the charts.</summary>
        public Command UpdateColorCommand { get; set; }

        public FunnelViewModel(JObject building)
        {
            Building = building;
            SelectedColor = PrimaryColor();
            DisabledSelectedColor = SelectedColor;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                // One after the other: ApiRequest's calls share one request object.
                var stages = ToStages(await ApiRequest.GetLeadsFunnel(User, Building));
                var disabledStages = ToStages(await ApiRequest.GetLeadsFunnelDisabled(User, Building));

                Colors = stages.Select(StageColor).ToList();
                DisabledColors = disabledStages.Select(StageColor).ToList();
                UpdateColorCommand?.Execute(null);

                FunnelTotal = stages.Sum(s => s.Total);
                FunnelHeight = stages.Count * StageHeight;
                Funnel = stages;

                DisabledFunnelTotal = disabledStages.Sum(s => s.Total);
                DisabledFunnelHeight = disabledStages.Count * StageHeight;
                DisabledFunnel = disabledStages;
            });
        }

        private static List<FunnelChart> ToStages(JArray apiResult)
        {
            var stages = new List<FunnelChart>();
            if (apiResult == null)
                return stages;

            foreach (JObject item in apiResult.OfType<JObject>())
            {
                int.TryParse($"{item["total"]}", out int total);
                stages.Add(new FunnelChart
                {
                    Id = $"{item["id"]}",
                    Name = $"{item["nome"]}",
                    Color = $"{item["cor"]}",
                    Total = total,
                    TotalRange = 1
                });
            }
            return stages;
        }

        private static Color StageColor(FunnelChart stage)
        {
            return string.IsNullOrWhiteSpace(stage.Color) ? Color.Gray : Color.FromHex(stage.Color);
        }

        private static Color PrimaryColor()
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Primary", out object color) && color is Color primary)
                return primary;
            return Color.Gray;
        }

        partial void OnSelectedIndexChanged(int value)
        {
            if (Funnel != null && value >= 0 && value < Funnel.Count)
            {
                var stage = Funnel[value];
                OpenLeads(new JObject { { "id", stage.Id }, { "nome", stage.Name } });
            }
        }

        partial void OnDisabledSelectedIndexChanged(int value)
        {
            if (DisabledFunnel != null && value >= 0 && value < DisabledFunnel.Count)
            {
                // Discarded leads are asked for by the "Descartado" group and the stage's id.
                var stage = DisabledFunnel[value];
                OpenLeads(new JObject { { "id", stage.Id }, { "nome", "Descartado" } });
            }
        }

        private async void OpenLeads(JObject funnel)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new LeadsPage(Building, funnel));
            });
        }
    }
}
