/*
 * Fetches the full record for the client object given to the constructor and reshapes it for
 * display. It builds a one-line address and sets the person type from the cnpj field. It also adds
 * an underscore-suffixed visibility flag beside each optional field. Init must run after
 * construction to fill ClientDetails. ClientDetails stays null at least until the request returns,
 * and IsBusy stays true while it runs.
 */
using SysaVo.Services;
using Newtonsoft.Json.Linq;

namespace SysaVo.ViewModels.Realtor
{
    public class ClientsDetailsViewModel : BaseViewModel
    {
        private JObject _client;
        private JObject _clientDetails;

        public JObject Client
        {
            get => _client;
            set => SetProperty(ref _client, value);
        }

        public JObject ClientDetails
        {
            get => _clientDetails;
            set => SetProperty(ref _clientDetails, value);
        }

        public ClientsDetailsViewModel(JObject client)
        {
            Client = client;
        }

        public override async void Init()
        {
            // A null result leaves ClientDetails unchanged and only clears IsBusy.
            IsBusy = true;

            JObject result = await ApiRequest.ClientDetails(Client);

            if (result != null)
            {
                result["endereco_completo"] = JObjectHelper.FullAddress(result["endereco"], result["numero"], result["complemento"], result["unidade"], result["bairro"], result["cidade"], result["estado"], result["cep"]);

                // A non-empty cnpj marks a legal entity and becomes the shown document number;
                // otherwise cpf is used. For example, an empty cnpj with a cpf present gives
                // pessoa Física with that cpf.
                if (!string.IsNullOrEmpty(result["cnpj"].ToString()))
                {
                    result["pessoa"] = "Jurídica";
                    result["cpfcnpj"] = result["cnpj"];
                }
                else
                {
                    result["pessoa"] = "Física";
                    result["cpfcnpj"] = result["cpf"];
                }

                // foto_ and foto_interna_ are both derived from foto, so the two flags always
                // match.
                result["foto_"] = result["foto"].GetVisibility();
                result["foto_interna_"] = result["foto"].GetVisibility();
                result["cpfcnpj_"] = result["cpfcnpj"].GetVisibility();
                result["rg_"] = result["rg"].GetVisibility();
                result["ie_"] = result["ie"].GetVisibility();
                result["im_"] = result["im"].GetVisibility();
                result["tratamento_"] = result["tratamento"].GetVisibility();
                result["nacionalidade_"] = result["nacionalidade"].GetVisibility();
                result["estado_civil_"] = result["estado_civil"].GetVisibility();
                // The birth date is formatted first, so its flag reflects the parsed value rather
                // than the raw field.
                result["data_nascimento"] = JObjectHelper.DateParser(result["data_nascimento"]);
                result["data_nascimento_"] = result["data_nascimento"].GetVisibility();
                result["profissao_"] = result["profissao"].GetVisibility();
                result["email_"] = result["email"].GetVisibility();
                result["celular_"] = result["celular"].GetVisibility();
                result["celular_2_"] = result["celular_2"].GetVisibility();
                result["fone_"] = result["fone"].GetVisibility();
                result["fone_2_"] = result["fone_2"].GetVisibility();
                result["fone_residencial_"] = result["fone_residencial"].GetVisibility();
                result["endereco_"] = result["endereco"].GetVisibility();
                result["descricao_"] = result["descricao"].GetVisibility();
                result["restricoes_"] = result["restricoes"].GetVisibility();

                // ClientDetails is replaced as a whole, so every flag and derived field reaches
                // the view in one change.
                ClientDetails = result;
            }

            IsBusy = false;
        }
    }
}
