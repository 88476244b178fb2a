/*
 * Carries a PushNotification record through the messenger as a ValueChangedMessage payload.
 */
using SysaVo.Models;

namespace SysaVo.Messages
{
    public class PushNotificationMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<PushNotification>
    {
        public PushNotificationMessage(PushNotification value) : base(value)
        {
        }
    }
}
