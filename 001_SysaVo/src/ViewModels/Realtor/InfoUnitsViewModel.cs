/*
 * Fetches the list of real estate units and gives each entry an "endereco" built from its address
 * fields plus an "endereco_completo" line with the CRECI. Commands reload the list, place a call
 * to an entry's "fone" and open its address in the maps app. Refresh reruns Init with IsRefreshing
 * set.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using CommunityToolkit.Mvvm.ComponentModel;
using Xamarin.Forms;

using SysaVo.Services;

namespace SysaVo.ViewModels.Realtor
{
    public partial class InfoUnitsViewModel : BaseViewModel
    {
        [ObservableProperty]
        JArray realStates;

        public override async void Init()
        {
            // A pull-to-refresh already shows its own spinner, so IsBusy is only set on a normal
            // load.
            IsBusy = !IsRefreshing;
            try
            {
                RealStates = await ApiRequest.GetRealStateAddress();
                foreach (JToken realState in RealStates)
                {
                    realState["endereco"] = JObjectHelper.FullAddress(realState["logradouro"], realState["numero"], realState["complemento"], null, realState["bairro"], realState["cidade"], realState["estado"], realState["cep"]);
                    // For example endereco "Rua B, 5" with creci "77" yields "Rua B, 5, CRECI 77".
                    realState["endereco_completo"] = $"{realState["endereco"]}, CRECI {realState["creci"]}";
                }
            }
            catch { }
            IsRefreshing = false;
            IsBusy = false;
        }
        #region Commands
        [RelayCommand]
        private void Refresh()
        {
            IsRefreshing = true;
            Init();
        }

        [RelayCommand]
        async Task CallPhone(JObject realState)
        {
            await RunNavTaskAsync(async () =>
            {
                ContactService.Call(realState["fone"].ToString());
                // Call is synchronous; the one-millisecond delay gives the async lambda an await.
                await Task.Delay(1);
            });
        }

        [RelayCommand]
        async Task OpenMap(JObject realState)
        {
            await RunNavTaskAsync(async () =>
            {
                await Map.OpenAsync(new Placemark
                {
                    CountryName = "Brasil",
                    PostalCode = realState["cep"].ToString(),
                    Locality = realState["endereco"].ToString()
                });
            });
        }
        #endregion
    }
}
