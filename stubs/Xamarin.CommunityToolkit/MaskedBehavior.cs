// Stand-in for Xamarin.CommunityToolkit (the real library can't be had here).
// The input mask the app puts on its CPF, CNPJ, phone and CEP entries.

using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>
    /// Formats the entry's text with Mask as it is typed. Each UnMaskedCharacter in the mask takes
    /// the next letter or digit typed; the other mask characters are put in between. Typing
    /// "12345678901" with "XXX.XXX.XXX-XX" gives "123.456.789-01"; what goes past the mask is
    /// dropped.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior), null,
                propertyChanged: (b, o, n) => ((MaskedBehavior)b).ApplyMask());

        public static readonly BindableProperty UnMaskedCharacterProperty =
            BindableProperty.Create(nameof(UnMaskedCharacter), typeof(char), typeof(MaskedBehavior), 'X',
                propertyChanged: (b, o, n) => ((MaskedBehavior)b).ApplyMask());

        private Entry entry;

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public char UnMaskedCharacter
        {
            get => (char)GetValue(UnMaskedCharacterProperty);
            set => SetValue(UnMaskedCharacterProperty, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            entry = bindable;
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            entry = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ApplyMask();
        }

        private void ApplyMask()
        {
            if (entry == null || string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(entry.Text))
                return;

            var masked = Format(entry.Text);
            if (masked != entry.Text)
                entry.Text = masked;
        }

        private string Format(string text)
        {
            var mask = Mask;
            var placeholder = UnMaskedCharacter;
            var typed = text.Where(char.IsLetterOrDigit).ToList();

            var result = new StringBuilder();
            var next = 0;
            for (var i = 0; i < mask.Length && next < typed.Count; i++)
                result.Append(mask[i] == placeholder ? typed[next++] : mask[i]);
            return result.ToString();
        }
    }
}
