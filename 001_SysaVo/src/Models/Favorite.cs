/*
 * Holds a favorite entry linking an id to a user, with a Rent boolean.
 */
using Newtonsoft.Json;

namespace SysaVo.Models
{
    /// <summary>
    /// In opt-in mode only members marked [JsonProperty] are serialized, so any new property needs
    /// the attribute to reach the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Favorite : BaseModel
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("UserId")]
        public string UserId { get; set; }

        [JsonProperty("Rent")]
        public bool Rent { get; set; }
    }
}
