/*
 * Describes a JSON response: an execution flag, a title and a message, plus a Retorno object
 * holding a total_lancamentos count and a list of Empreendimentos. JsonProperty maps each JSON
 * name to its property.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaVo.Models
{
    public class Requisicao
    {
        [JsonProperty("execucao")]
        public bool Execucao { get; set; }

        [JsonProperty("titulo")]
        public string Titulo { get; set; }

        [JsonProperty("mensagem")]
        public string Mensagem { get; set; }

        [JsonProperty("retorno")]
        public Retorno Retorno { get; set; }
    }

    public class Retorno : BaseModel
    {
        [JsonProperty("total_lancamentos")]
        public int Total_lancamentos { get; set; }

        [JsonProperty("empreendimentos")]
        public IList<Empreendimentos> Empreendimentos { get; set; }

    }
}
