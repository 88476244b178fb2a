/*
 * Removes accents by splitting each accented letter into a base letter plus combining marks,
 * dropping those marks, and recombining what is left.
 */
using System.Globalization;
using System.Text;

namespace SysaVo.Services
{
    public static class DiacriticsService
    {
        /// <summary>
        /// Drops accents and cedillas, e.g. "Ação São" gives "Acao Sao".
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var builder = new StringBuilder();
            // FormD turns "ã" into "a" followed by a combining tilde, so the tilde becomes a
            // separate char.
            foreach (var c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    builder.Append(c);
            }
            return builder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
