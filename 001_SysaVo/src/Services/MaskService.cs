/*
 * Swaps MaskedBehavior masks on Xamarin.Forms entries: ApplyCpfCnpjMask picks an 11-digit or a
 * 14-digit mask by the current text length, and ApplyPhoneNumberMask adds a phone mask.
 */
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;

namespace SysaVo.Services
{
    public static class MaskService
    {
        public static void ApplyCpfCnpjMask(Entry entry)
        {
            if(entry == null)
            {
                return;
            }

            // Acts only on an entry that already has a behavior and assumes the first is a
            // MaskedBehavior; any exception, including from a null Text, is swallowed below.
            if (entry.Behaviors == null || entry.Behaviors.Count == 0)
            {
                return;
            }

            try
            {
                // 14 is the length of the fully masked 11-digit form, so longer text switches to
                // the 18-character mask; shorter text switches back after any "/" is removed.
                if (entry.Text.Length >= 14)
                {
                    if (entry.Behaviors != null && entry.Behaviors.Count > 0 && (entry.Behaviors[0] as MaskedBehavior).Mask == "XX.XXX.XXX/XXXX-XX")
                        return;

                    entry.Behaviors.Clear();
                    entry.Behaviors.Add(new MaskedBehavior { Mask = "XX.XXX.XXX/XXXX-XX", UnMaskedCharacter = 'X' });
                }

                if (entry.Text.Length < 14)
                {
                    if (entry.Behaviors != null && entry.Behaviors.Count > 0)
                    {
                        if ((entry.Behaviors[0] as MaskedBehavior).Mask == "XXX.XXX.XXX-XX")
                            return;
                        entry.Text = entry.Text.Replace("/", "");
                    }
                    entry.Behaviors.Clear();
                    entry.Behaviors.Add(new MaskedBehavior { Mask = "XXX.XXX.XXX-XX", UnMaskedCharacter = 'X' });
                }
            }
            catch
            { }
        }
        public static void ApplyPhoneNumberMask(Entry entry)
        {
            if (entry == null)
            {
                return;
            }
            try
            {
                // Adds without clearing, so each call stacks another mask behavior on the entry.
                entry.Behaviors.Add(new MaskedBehavior { Mask = "(XX) XXXXX-XXXX", UnMaskedCharacter = 'X' });
            }
            catch
            { }
        }
    }
}
