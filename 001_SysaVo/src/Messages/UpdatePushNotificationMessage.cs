/*
 * Carries only a bool flag as its payload, unlike PushNotificationMessage, which carries a full
 * record.
 */
using SysaVo.Models;

namespace SysaVo.Messages
{
    public class UpdatePushNotificationMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public UpdatePushNotificationMessage(bool value) : base(value)
        {
        }
    }
}
