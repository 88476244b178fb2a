/*
 * Shows one realtor's profile. The constructor publishes the object it is given right away. Init
 * then replaces it with the server's details for that realtor, after fixing the photo address and
 * adding flags whose keys end in an underscore. The call and e-mail commands read RealtorDetails
 * when they run, so before Init finishes they use the object passed to the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// A realtor's profile in a service: company, department, CRECI, rating and contacts.
    /// </summary>
    public partial class RealtorDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept apart from RealtorDetails so the details request always uses the object the page
        /// was opened with, even after RealtorDetails is replaced.
        /// </summary>
        private readonly JObject realtor;

        [ObservableProperty]
        private JObject realtorDetails;

        public Command CallCommand { get; }
        public Command EmailCommand { get; }

        public RealtorDetailsViewModel(JObject realtor)
        {
            this.realtor = realtor;
            RealtorDetails = realtor;
            CallCommand = new Command(Call);
            EmailCommand = new Command(Email);
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject details = await ApiRequest.CustomerServiceRealtorsDetails(realtor);
                if (details == null)
                    return;

                // The photo comes as an address or as a file name of the staff photos.
                var photo = $"{details["usuario_foto"]}";
                // An empty photo becomes null. A value starting with http is kept as it is.
                // Anything else, such as a bare file name, goes to CustomerServiceAdminUserPicture
                // to build its address.
                details["usuario_foto"] = photo == "" ? null
                    : photo.StartsWith("http") ? photo : ApiRequest.CustomerServiceAdminUserPicture(photo);
                // Each key ending in an underscore stores the GetVisibility result for the field
                // of the same name; avaliacao uses GetVisibilityFilterZero instead.
                details["creci_"] = details["creci"].GetVisibility();
                details["texto_corretor_site_"] = details["texto_corretor_site"].GetVisibility();
                details["avaliacao_"] = JObjectHelper.GetVisibilityFilterZero(details["avaliacao"]);
                details["fone_ddr_"] = details["fone_ddr"].GetVisibility();
                details["fone_ramal_"] = details["fone_ramal"].GetVisibility();
                details["email_"] = details["email"].GetVisibility();
                // Assigning a new object raises the change notification. If the request returned
                // null, the earlier object stays.
                RealtorDetails = details;
            });
        }

        private void Call()
        {
            // A call only goes out when fone_ddr passes the same check that set fone_ddr_.
            if (RealtorDetails["fone_ddr"].GetVisibility())
                ContactService.Call($"{RealtorDetails["fone_ddr"]}");
        }

        private void Email()
        {
            if (RealtorDetails["email"].GetVisibility())
                ContactService.Email($"{RealtorDetails["email"]}", "Contato", $"Olá, {RealtorDetails["nome"]}");
        }
    }
}
