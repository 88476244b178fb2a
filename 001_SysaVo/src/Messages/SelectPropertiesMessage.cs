/*
 * Carries a list of Json.NET JObject items as the payload of one messenger message.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace SysaVo.Messages
{
    public class SelectPropertiesMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<List<JObject>>
    {
        public SelectPropertiesMessage( List<JObject> value) : base(value)
        {
        }
    }
}
