/*
 * A third PropertiesFilter message type; since the messenger routes by type, it reaches only
 * receivers registered for it.
 */
using SysaVo.Models;

namespace SysaVo.Messages
{
    public class SelectPropertiesFilterMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<PropertiesFilter>
    {
        public SelectPropertiesFilterMessage(PropertiesFilter value) : base(value)
        {
        }
    }
}
