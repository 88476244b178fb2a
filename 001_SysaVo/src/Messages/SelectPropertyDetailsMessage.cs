/*
 * Carries a single JObject through the messenger, unlike SelectPropertiesMessage, which sends a
 * list.
 */
using Newtonsoft.Json.Linq;

namespace SysaVo.Messages
{
    public class SelectPropertyDetailsMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<JObject>
    {
        public SelectPropertyDetailsMessage(JObject value) : base(value)
        {
        }
    }
}
