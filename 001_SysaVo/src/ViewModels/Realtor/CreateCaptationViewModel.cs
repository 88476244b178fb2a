using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The pickup flows the realtor may start; choosing one opens the web form the server makes
    /// for it.
    /// </summary>
    public partial class CreateCaptationViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray captationFlows = new JArray();

        [ObservableProperty]
        private JObject selectedFlow;

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                CaptationFlows = await ApiRequest.CaptationFlows(User) ?? new JArray();
            });
        }

        partial void OnSelectedFlowChanged(JObject value)
        {
            if (value != null)
                OpenFlow(value);
        }

        private async void OpenFlow(JObject flow)
        {
            await RunNavTaskAsync(async () =>
            {
                string url = null;
                await RunTaskAsync(async () =>
                {
                    url = await ApiRequest.CaptationCreateUrl(User, flow);
                });

                if (string.IsNullOrEmpty(url))
                    await Shell.Current.DisplayAlert("Atenção", "Não foi possível iniciar a captação.", "OK");
                else
                    await Launcher.OpenAsync(url);

                // Clearing the selection lets the same flow be chosen again.
                SelectedFlow = null;
            });
        }
    }
}
