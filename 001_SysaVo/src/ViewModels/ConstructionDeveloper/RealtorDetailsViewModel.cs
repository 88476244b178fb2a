/*
 * Loads one realtor's profile from the API, turns a text rating into a number, and adds visibility
 * flags that the page binds to. Call and Email read the stored RealtorDetails, so they depend on
 * Init having stored it first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace SysaVo.ViewModels.ConstructionDeveloper
{
    /// <summary>
    /// One realtor's profile, with buttons to call or e-mail them.
    /// </summary>
    public partial class RealtorDetailsViewModel : BaseViewModel
    {
        private readonly JObject realtor;

        [ObservableProperty]
        private JObject realtorDetails;

        public Command CallCommand { get; }
        public Command EmailCommand { get; }

        public RealtorDetailsViewModel(JObject realtor)
        {
            this.realtor = realtor;

            CallCommand = new Command(Call);
            EmailCommand = new Command(Email);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                // A null result leaves RealtorDetails as it was.
                JObject result = await ApiRequest.CustomerServiceRealtorsDetails(realtor);
                if (result == null)
                    return;

                // A rating sent as text, such as "4.5", is parsed with the invariant culture, so
                // the dot is read as a decimal point whatever the device locale; text that does
                // not parse is left as sent.
                if (result["avaliacao"]?.Type == JTokenType.String && double.TryParse((string)result["avaliacao"], NumberStyles.Float, CultureInfo.InvariantCulture, out double rating))
                    result["avaliacao"] = rating;
                result["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(result["avaliacao"]);
                // No photo falls back to the avatar (TargetNullValue).
                if (!JObjectHelper.GetVisibility(result["usuario_foto"]))
                    result.Remove("usuario_foto");
                // Each key ending in an underscore holds the visibility flag for the field of the
                // same name. The flags are computed once here, so the page binds to a flag instead
                // of testing the field.
                result["creci_"] = JObjectHelper.GetVisibility(result["creci"]);
                result["texto_corretor_site_"] = JObjectHelper.GetVisibility(result["texto_corretor_site"]);
                result["fone_ddr_"] = JObjectHelper.GetVisibility(result["fone_ddr"]);
                result["fone_ramal_"] = JObjectHelper.GetVisibility(result["fone_ramal"]);
                result["email_"] = JObjectHelper.GetVisibility(result["email"]);
                RealtorDetails = result;
            });
        }

        private void Call()
        {
            if (JObjectHelper.GetVisibility(RealtorDetails?["fone_ddr"]))
                ContactService.Call($"{RealtorDetails["fone_ddr"]}");
        }

        private void Email()
        {
            if (JObjectHelper.GetVisibility(RealtorDetails?["email"]))
                ContactService.Email($"{RealtorDetails["email"]}", "Contato", $"Olá, meu nome é {User?["nome"]}");
        }
    }
}
