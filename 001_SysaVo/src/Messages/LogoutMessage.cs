/*
 * Wraps a bool in its own message type, so only receivers registered for this exact type get it.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SysaVo.Messages
{
    public class LogoutMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public LogoutMessage( bool value) : base(value)
        {
        }
    }
}
