/*
 * Carries a PropertiesFilter under a distinct type, separate from the home and select properties
 * filter messages.
 */
using SysaVo.Models;

namespace SysaVo.Messages
{
    public class RealtorPropertiesFilterMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<PropertiesFilter>
    {
        public RealtorPropertiesFilterMessage(PropertiesFilter value) : base(value)
        {
        }
    }
}
