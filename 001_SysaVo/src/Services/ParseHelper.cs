/*
 * Parses text to a nullable int, giving null when int.TryParse fails.
 */
namespace SysaVo.Services
{
    public static class ParseHelper
    {
        public static int? TryParseInt32(string text)
        {
            return int.TryParse(text, out int result) ? (int?)result : null;
        }
    }
}
