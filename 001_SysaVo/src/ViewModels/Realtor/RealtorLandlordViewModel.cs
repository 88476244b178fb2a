/*
 * Shows a property's owners from the array given to the constructor and lets the user reach them.
 * Init gives each owner a display name with its share and one flag per contact field. The seven
 * commands each take the owner object as their parameter and pass one of its fields to
 * ContactService. E-mail and WhatsApp messages open with the logged-in user's name, and the
 * WhatsApp one also names ApiMap.Name.
 */
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The owners of a property with their shares, to call, e-mail or message.
    /// </summary>
    public class RealtorLandlordViewModel : BaseViewModel
    {
        private JObject _propertyDetails;

        public JObject PropertyDetails
        {
            get => _propertyDetails;
            set => SetProperty(ref _propertyDetails, value);
        }

        private JArray _landlords = new JArray();

        public JArray Landlords
        {
            get => _landlords;
            set => SetProperty(ref _landlords, value);
        }

        /// <summary>
        /// The raw owners as handed over; Init writes its extra keys into these objects before
        /// adding them to Landlords.
        /// </summary>
        private readonly JArray landlordsList;

        public Command EmailCommand { get; }
        public Command CallPhone1Command { get; }
        public Command CallHomeCommand { get; }
        public Command CallCell1Command { get; }
        public Command CallCell2Command { get; }
        public Command WhatsApp1Command { get; }
        public Command WhatsApp2Command { get; }

        public RealtorLandlordViewModel(JObject property, JArray landlords)
        {
            PropertyDetails = property;
            landlordsList = landlords;

            // Every command reads its value from the owner passed as the parameter, so one command
            // instance serves every row of the list.
            EmailCommand = new Command<JObject>(Email);
            CallPhone1Command = new Command<JObject>(landlord => ContactService.Call($"{landlord["fone"]}"));
            CallHomeCommand = new Command<JObject>(landlord => ContactService.Call($"{landlord["fone_residencial"]}"));
            CallCell1Command = new Command<JObject>(landlord => ContactService.Call($"{landlord["celular"]}"));
            CallCell2Command = new Command<JObject>(landlord => ContactService.Call($"{landlord["celular_2"]}"));
            // Both WhatsApp commands use the mobile fields celular and celular_2, the same ones
            // CallCell1 and CallCell2 dial.
            WhatsApp1Command = new Command<JObject>(landlord => WhatsApp($"{landlord["celular"]}"));
            WhatsApp2Command = new Command<JObject>(landlord => WhatsApp($"{landlord["celular_2"]}"));
        }

        public override void Init()
        {
            // A new array is assigned at the end so SetProperty raises the change; a null
            // landlordsList gives an empty list.
            var landlords = new JArray();
            if (landlordsList != null)
                foreach (JToken landlord in landlordsList)
                {
                    // "Name (50%)" when the share is known.
                    landlord["nome_percentual"] = JObjectHelper.GetVisibilityFilterZero(landlord["percentual"])
                        ? $"{landlord["nome"]} ({landlord["percentual"]}%)"
                        : $"{landlord["nome"]}";
                    // Each key ending in an underscore holds the GetVisibility result for the
                    // contact field of the same name.
                    landlord["email_"] = landlord["email"].GetVisibility();
                    landlord["fone_"] = landlord["fone"].GetVisibility();
                    landlord["fone_residencial_"] = landlord["fone_residencial"].GetVisibility();
                    landlord["celular_"] = landlord["celular"].GetVisibility();
                    landlord["celular_2_"] = landlord["celular_2"].GetVisibility();
                    landlords.Add(landlord);
                }
            Landlords = landlords;
        }

        private void Email(JObject landlord)
        {
            // The greeting uses the name of the user in User at the moment of the tap; the subject
            // is always "Contato".
            var msg = $"Olá, meu nome é {User["nome"]}";
            ContactService.Email($"{landlord["email"]}", "Contato", msg);
        }

        private void WhatsApp(string phone)
        {
            var msg = $"Olá, sou {User["nome"]}, da {ApiMap.Name}";
            ContactService.WhatsApp(phone, msg);
        }
    }
}
