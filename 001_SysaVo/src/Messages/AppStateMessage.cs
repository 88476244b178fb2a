/*
 * Carries an AppStateEnum value through the CommunityToolkit messenger as a ValueChangedMessage
 * payload.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SysaVo.Messages
{
    public class AppStateMessage : ValueChangedMessage<AppStateEnum>
    {
        public AppStateMessage(AppStateEnum value): base(value)
        {
        }
    }
}
