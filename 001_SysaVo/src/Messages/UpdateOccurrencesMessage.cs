/*
 * Another bool-carrying message type, delivered only to handlers registered for this exact type.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SysaVo.Messages
{
    public class UpdateOccurrencesMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public UpdateOccurrencesMessage(bool value) : base(value)
        {
        }
    }
}
