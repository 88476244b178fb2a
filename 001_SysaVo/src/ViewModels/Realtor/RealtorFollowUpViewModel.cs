/*
 * Loads one property's follow-up notes for the logged-in user and prepares each for display. Dates
 * that DateParser can read are replaced by its text, and notes without a usable photo get
 * avatar.png.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The property's follow-up notes, newest as the server sends them.
    /// </summary>
    public partial class RealtorFollowUpViewModel : BaseViewModel
    {
        private readonly JObject property;

        [ObservableProperty]
        private JArray followUpList = new JArray();

        public RealtorFollowUpViewModel(JObject property)
        {
            this.property = property;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject result = await ApiRequest.PropertyFollowUp(User, property);
                // A null result, or an itens key that is missing or not an array, gives an empty
                // list instead of an exception.
                var items = result?["itens"] as JArray ?? new JArray();
                foreach (var item in items)
                {
                    var date = JObjectHelper.DateParser(item["data"]);
                    // When DateParser returns an empty string, the original data value is kept.
                    if (date != "")
                        item["data"] = date;
                    if (!item["usuario_foto"].GetVisibility())
                        item["usuario_foto"] = "avatar.png";
                }
                FollowUpList = items;
            });
        }
    }
}
