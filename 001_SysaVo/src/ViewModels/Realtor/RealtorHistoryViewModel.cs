/*
 * Loads one property's change history for the logged-in user and prepares each entry for display.
 * Dates that DateParser can read are rewritten as its text, and entries whose photo fails the
 * check get avatar.png.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The property's change history, newest as the server sends them.
    /// </summary>
    public partial class RealtorHistoryViewModel : BaseViewModel
    {
        private readonly JObject property;

        [ObservableProperty]
        private JArray historyList = new JArray();

        public RealtorHistoryViewModel(JObject property)
        {
            this.property = property;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject result = await ApiRequest.PropertyHistory(User, property);
                // When the result is null or its itens is not an array, the loop runs over an
                // empty array and the list ends up empty.
                var items = result?["itens"] as JArray ?? new JArray();
                foreach (var item in items)
                {
                    var date = JObjectHelper.DateParser(item["data"]);
                    // An entry whose date DateParser cannot read keeps its raw data value.
                    if (date != "")
                        item["data"] = date;
                    if (!item["usuario_foto"].GetVisibility())
                        item["usuario_foto"] = "avatar.png";
                }
                HistoryList = items;
            });
        }
    }
}
