/*
 * Loads the media types a client may have heard from, lets one be chosen at a time, and opens the
 * visit success page. Init fetches the list inside RunTaskAsync and clears every "selected" flag.
 * SelectMediaType rewrites only the items whose flag changes. Visit only navigates and sends no
 * data.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class CreateVisitViewModel : BaseViewModel
    {
        /// <summary>
        /// How the client heard of the property; exactly one is flagged "selected".
        /// </summary>
        [ObservableProperty]
        private JArray mediaTypes;

        [ObservableProperty]
        private JObject selectedMediaType;

        public CreateVisitViewModel()
        {
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var mediaTypes = await ApiRequest.CustomerServiceMediaTypes(User);
                if (mediaTypes != null)
                {
                    foreach (var mediaType in mediaTypes)
                    {
                        mediaType["selected"] = false;
                    }
                    MediaTypes = mediaTypes;
                }
            });
        }

        [RelayCommand]
        private void SelectMediaType(JObject mediaType)
        {
            if (mediaType == null || MediaTypes == null)
                return;
            for (var i = 0; i < MediaTypes.Count; i++)
            {
                var item = (JObject)MediaTypes[i];
                // Ids are compared as text, so a numeric 3 and a string "3" match.
                bool selected = $"{item["id"]}" == $"{mediaType["id"]}";
                // A missing flag counts as false, so only items whose state flips are written
                // back.
                if ((item.Value<bool?>("selected") ?? false) != selected)
                {
                    item["selected"] = selected;
                    // Writing the item back into its slot lets the chips redraw.
                    MediaTypes[i] = item.DeepClone();
                }
            }
            SelectedMediaType = mediaType;
            // Raised as well for the whole list, in addition to the per-slot replacements.
            OnPropertyChanged(nameof(MediaTypes));
        }

        [RelayCommand]
        private async Task Visit()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new CreateVisitSuccessPage());
            });
        }
    }
}
