using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// The developer's buildings, each with its lead count. Choosing one opens its funnel.
    /// </summary>
    public partial class SelectConstructionViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray buildings;

        [ObservableProperty]
        private JObject selectedBuilding;

        public SelectConstructionViewModel()
        {
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject apiResult = await ApiRequest.GetLeadsBuildings(User);
                if (apiResult == null)
                    return;

                if (apiResult.Value<bool?>("execucao") != true)
                {
                    // A refusal carries its text in the usual message keys.
                    new BaseModel().SendMessage(apiResult);
                    return;
                }

                // The list is the "retorno" array, or the first array inside a "retorno" object.
                JToken list = apiResult["retorno"];
                if (list is JObject listObject)
                    list = listObject.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();

                var buildingList = list as JArray ?? new JArray();
                foreach (JObject item in buildingList.OfType<JObject>())
                {
                    if (!JObjectHelper.GetVisibility(item["endereco_completo"]))
                        item["endereco_completo"] = JObjectHelper.FullAddress(item["endereco"], item["numero"], item["complemento"], item["unidade"], item["bairro"], item["cidade"], item["estado"], item["cep"]);
                    if (item["tot_leads"] == null)
                        item["tot_leads"] = 0;
                }
                Buildings = buildingList;
            });
        }

        private async void OpenFunnel()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new FunnelPage(SelectedBuilding));
            });
            // Clearing the selection lets the same building be opened again; null is ignored below.
            SelectedBuilding = null;
        }

        partial void OnSelectedBuildingChanged(JObject value)
        {
            if (value != null)
                OpenFunnel();
        }
    }
}
