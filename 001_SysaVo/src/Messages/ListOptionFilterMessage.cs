/*
 * Carries a whole list of ListOption items as the payload of one messenger message, under its own
 * type.
 */
using System.Collections.Generic;

using SysaVo.Models;

namespace SysaVo.Messages
{
    public class ListOptionFilterMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<List<ListOption>>
    {
        public ListOptionFilterMessage( List<ListOption> value) : base(value)
        {
        }
    }
}
