/*
 * Maps one JSON record, keyed by snake_case names, onto string properties that keep the same
 * spelling. Every field is a string, including coordinates, money values, areas, counts and flags.
 * Whatever text the JSON carries is kept as it is, and any parsing or comparison is left to the
 * code that reads the object. With no MemberSerialization attribute, Newtonsoft's default opt-out
 * mode serializes every public property.
 */
using System;
using Newtonsoft.Json;

namespace SysaVo.Models
{
    public class Empreendimentos : BaseModel
    {
        /// <summary>
        /// The attribute, not the property name, fixes the JSON key: renaming the C# property is
        /// safe, but editing the quoted key breaks reading existing payloads.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("nome_edificio")]
        public string Nome_edificio { get; set; }

        [JsonProperty("endereco")]
        public string Endereco { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }

        [JsonProperty("cidade")]
        public string Cidade { get; set; }

        [JsonProperty("estado")]
        public string Estado { get; set; }

        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        /// <summary>
        /// Latitude and longitude stay as text, so map or distance code must parse them and decide
        /// how to handle null, empty or malformed values.
        /// </summary>
        [JsonProperty("lati")]
        public string Lati { get; set; }

        [JsonProperty("longi")]
        public string Longi { get; set; }

        [JsonProperty("bairro_id")]
        public string Bairro_id { get; set; }

        [JsonProperty("ordem")]
        public string Ordem { get; set; }

        /// <summary>
        /// Money values are strings, so sums or sorting need parsing first; comparing them as text
        /// would put "100" before "20".
        /// </summary>
        [JsonProperty("valor_condominio")]
        public string Valor_condominio { get; set; }

        [JsonProperty("lancamento_valor")]
        public string Lancamento_valor { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }

        [JsonProperty("area_total")]
        public string Area_total { get; set; }

        [JsonProperty("area_util")]
        public string Area_util { get; set; }

        [JsonProperty("suites")]
        public string Suites { get; set; }

        [JsonProperty("ri")]
        public string Ri { get; set; }

        [JsonProperty("lancamento_descricao")]
        public string Lancamento_descricao { get; set; }

        [JsonProperty("lancamento_descricao_full")]
        public string Lancamento_descricao_full { get; set; }

        /// <summary>
        /// Flag fields stay strings rather than bools, so checks must compare against whatever text
        /// values the JSON sends.
        /// </summary>
        [JsonProperty("destaque_flag")]
        public string Destaque_flag { get; set; }

        [JsonProperty("id_edificio_status")]
        public string Id_edificio_status { get; set; }

        [JsonProperty("flag_edi_nao_exibe_site")]
        public string Flag_edi_nao_exibe_site { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        [JsonProperty("flag_landing_page")]
        public string Flag_landing_page { get; set; }

        [JsonProperty("foto")]
        public string Foto { get; set; }

        [JsonProperty("foto_thumb")]
        public string Foto_thumb { get; set; }

        [JsonProperty("logo")]
        public string Logo { get; set; }

        [JsonProperty("logo_thumb")]
        public string Logo_thumb { get; set; }

        [JsonProperty("url_amigavel")]
        public string Url_amigavel { get; set; }

    }
}
