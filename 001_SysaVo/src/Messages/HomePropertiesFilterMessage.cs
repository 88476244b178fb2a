/*
 * Carries a PropertiesFilter under its own message type, so the messenger, which routes by type,
 * keeps it apart from the other filter messages.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

using SysaVo.Models;

namespace SysaVo.Messages
{
    public class HomePropertiesFilterMessage : ValueChangedMessage<PropertiesFilter>
    {
        public HomePropertiesFilterMessage(PropertiesFilter value) : base(value)
        {
        }
    }
}
