/*
 * Sends a bool flag under its own message type; routing by type keeps it apart from the other bool
 * messages.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SysaVo.Messages
{
    public class UpdateMainMenuMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public UpdateMainMenuMessage(bool value) : base(value)
        {
        }
    }
}
