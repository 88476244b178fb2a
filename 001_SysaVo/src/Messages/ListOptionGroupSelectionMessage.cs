/*
 * Defines two messenger message types, one carrying a ListOptionsGroup and one carrying a single
 * ListOption. Because the messenger routes by type, receivers can register for group selections
 * and option selections separately.
 */
using SysaVo.Models;

namespace SysaVo.Messages
{
    public class ListOptionGroupSelectionMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<ListOptionsGroup>
    {
        public ListOptionGroupSelectionMessage(ListOptionsGroup value) : base(value) { }
    }

    public class ListOptionSelectionMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<ListOption>
    {
        public ListOptionSelectionMessage(ListOption value) : base(value) { }
    }
}
