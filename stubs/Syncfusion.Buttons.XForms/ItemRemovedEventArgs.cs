// Stand-in for Syncfusion.Buttons.XForms (the real library can't be had here).
// Only the event data type of the chip group's removal event, which a page handler names.

using System;

namespace Syncfusion.Buttons.XForms.SfChip
{
    /// <summary>
    /// Sent by a chip group when one of its chips is removed.
    /// </summary>
    public class ItemRemovedEventArgs : EventArgs
    {
    }
}
