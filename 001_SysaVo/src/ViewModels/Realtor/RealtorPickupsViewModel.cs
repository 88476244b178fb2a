/*
 * Backs a screen that shows the pickups of one property and lets the user contact each pickup. The
 * constructor keeps the property object and the raw pickup array. Init then writes visibility
 * values for each contact field into every pickup and appends it to the bound Pickups array. Each
 * contact command takes one pickup object, reads one email or phone field and passes it to
 * ContactService, adding a greeting for email and WhatsApp.
 */
using System.Threading.Tasks;
using SysaVo.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor;

public class RealtorPickupsViewModel : BaseViewModel
{
    private JObject _propertyDetails;

    public JObject PropertyDetails
    {
        get => _propertyDetails;
        set => SetProperty(ref _propertyDetails, value);
    }

    /// <summary>
    /// Starts as an empty array rather than null, so Init can append to it directly and the view
    /// binds to an empty list before loading.
    /// </summary>
    private JArray _pickups = new JArray();

    public JArray Pickups
    {
        get => _pickups;
        set => SetProperty(ref _pickups, value);
    }

    /// <summary>
    /// This holds the array passed to the constructor until Init reads it. It stays null when the
    /// caller passed null.
    /// </summary>
    private readonly JArray pickupsList;

    // Structure Commands
    public Command EmailCommand { get; }
    /// <summary>
    /// Each property is declared as Command but holds a Command&lt;JObject&gt;, so the command
    /// parameter it receives is expected to be the pickup object.
    /// </summary>
    public Command CallPhone1Command { get; }
    public Command CallHomeCommand { get; }
    public Command CallCell1Command { get; }
    public Command CallCell2Command { get; }
    public Command WhatsApp1Command { get; }
    public Command WhatsApp2Command { get; }


    public RealtorPickupsViewModel(JObject property, JArray pickups)
    {
        PropertyDetails = property;
        pickupsList = pickups;

        EmailCommand = new Command<JObject>(Email);
        CallPhone1Command = new Command<JObject>(CallPhone1);
        CallHomeCommand = new Command<JObject>(CallHome);
        CallCell1Command = new Command<JObject>(CallCell1);
        CallCell2Command = new Command<JObject>(CallCell2);
        WhatsApp1Command = new Command<JObject>(WhatsApp1);
        WhatsApp2Command = new Command<JObject>(WhatsApp2);
    }


    public override async void Init()
    {
        IsBusy = true;

        // Awaiting the delay makes Init return to its caller before the loop runs, with IsBusy
        // already set.
        await Task.Delay(3);

        // A null array skips the loop, which leaves Pickups empty.
        if (pickupsList != null)
            foreach (JToken pickup in pickupsList)
            {
                // Each visibility value is stored under the source key plus a trailing underscore,
                // for example celular gives celular_. The write goes into the objects of the
                // constructor's array itself.
                pickup["email_"] = JObjectHelper.GetVisibility(pickup["email"]);
                pickup["fone_"] = JObjectHelper.GetVisibility(pickup["fone"]);
                pickup["fone_residencial_"] = JObjectHelper.GetVisibility(pickup["fone_residencial"]);
                pickup["celular_"] = JObjectHelper.GetVisibility(pickup["celular"]);
                pickup["celular_2_"] = JObjectHelper.GetVisibility(pickup["celular_2"]);

                Pickups.Add(pickup);
            }

        IsBusy = false;
    }


    //Estrutura inputs
    private void Email(JObject client)
    {
        // The email body interpolates User["nome"], and the subject is fixed.
        var msg = $"Olá, meu nome é {User["nome"]}";
        ContactService.Email(client["email"].ToString(), "Contato", msg);
    }

    private void CallPhone1(JObject client)
    {
        ContactService.Call(client["fone"].ToString());
    }

    private void CallHome(JObject client)
    {
        ContactService.Call(client["fone_residencial"].ToString());
    }

    private void CallCell1(JObject client)
    {
        ContactService.Call(client["celular"].ToString());
    }

    private void CallCell2(JObject client)
    {
        ContactService.Call(client["celular_2"].ToString());
    }

    private void WhatsApp1(JObject client)
    {
        // WhatsApp1 and WhatsApp2 send the same greeting, built from User["nome"] and ApiMap.Name.
        // They differ only in the cell field they dial, the same pairing that CallCell1 and
        // CallCell2 use.
        var msg = $"Olá, sou {User["nome"]}, da {ApiMap.Name}";
        ContactService.WhatsApp(client["celular"].ToString(), msg);
    }

    private void WhatsApp2(JObject client)
    {
        var msg = $"Olá, sou {User["nome"]}, da {ApiMap.Name}";
        ContactService.WhatsApp(client["celular_2"].ToString(), msg);
    }
}
