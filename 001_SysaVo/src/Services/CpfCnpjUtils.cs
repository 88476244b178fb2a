using System.Linq;

namespace SysaVo.Services
{
    /// <summary>
    /// Checks the check digits of a CPF (11 digits) or CNPJ (14 digits); the mask characters are
    /// ignored.
    /// </summary>
    public static class CpfCnpjUtils
    {
        public static bool IsValid(string value)
        {
            var digits = (value ?? "").Where(char.IsDigit).Select(c => c - '0').ToArray();
            if (digits.Length == 11)
                return Check(digits, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            if (digits.Length == 14)
                return Check(digits, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            return false;
        }

        static bool Check(int[] digits, int[] firstWeights, int[] secondWeights)
        {
            // A number made of one repeated digit passes the sums but is not valid.
            if (digits.All(d => d == digits[0]))
                return false;
            return digits[firstWeights.Length] == Digit(digits, firstWeights)
                && digits[secondWeights.Length] == Digit(digits, secondWeights);
        }

        static int Digit(int[] digits, int[] weights)
        {
            var rest = weights.Select((w, i) => w * digits[i]).Sum() % 11;
            return rest < 2 ? 0 : 11 - rest;
        }
    }
}
