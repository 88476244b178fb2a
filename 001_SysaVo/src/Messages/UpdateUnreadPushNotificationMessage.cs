/*
 * Carries a bool flag through the messenger under its own distinct message type.
 */
namespace SysaVo.Messages
{
    public class UpdateUnreadPushNotificationMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public UpdateUnreadPushNotificationMessage(bool value) : base(value)
        {
        }
    }
}
