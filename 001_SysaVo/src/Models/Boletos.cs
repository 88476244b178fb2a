/*
 * Data record that Newtonsoft.Json fills from API JSON, with each JsonProperty attribute naming
 * the key used for a property when writing and matched when reading. Every field, including
 * identifiers, amounts of detail such as "numero", and "data_vencimento", is typed as string.
 * Values therefore arrive as text, and this type does no parsing or validation.
 */
using Newtonsoft.Json;

namespace SysaVo.Models
{
    public class Boletos
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("id_convertido")]
        public string Id_convertido { get; set; }
        [JsonProperty("endereco")]
        public string Endereco { get; set; }
        [JsonProperty("numero")]
        public string Numero { get; set; }
        [JsonProperty("complemento")]
        public string Complemento { get; set; }
        [JsonProperty("compl_blocos")]
        public string Compl_blocos { get; set; }
        [JsonProperty("unidade")]
        public string Unidade { get; set; }
        [JsonProperty("bairro_nome")]
        public string Bairro_nome { get; set; }
        [JsonProperty("cidade")]
        public string Cidade { get; set; }
        [JsonProperty("estado")]
        public string Estado { get; set; }
        [JsonProperty("tipo_mae")]
        public string Tipo_mae { get; set; }
        [JsonProperty("tipo_imovel")]
        public string Tipo_imovel { get; set; }
        [JsonProperty("edicio_nome")]
        public string Edicio_nome { get; set; }
        [JsonProperty("CtrCod")]
        public string CtrCod { get; set; }
        [JsonProperty("CtrSeq")]
        public string CtrSeq { get; set; }
        [JsonProperty("CtrDV")]
        public string CtrDV { get; set; }
        [JsonProperty("CtrParc")]
        public string CtrParc { get; set; }
        /// <summary>
        /// Both links are kept as plain strings, and nothing here checks that they are well-formed
        /// or present.
        /// </summary>
        [JsonProperty("url_boleto")]
        public string Url_boleto { get; set; }
        [JsonProperty("url_pix_copia_cola")]
        public string Url_pix_copia_cola { get; set; }
        /// <summary>
        /// Kept as text, so this type enforces no date format.
        /// </summary>
        [JsonProperty("data_vencimento")]
        public string Data_vencimento { get; set; }
    }
}
