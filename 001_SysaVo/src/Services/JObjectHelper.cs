/*
 * Static helpers that turn loosely typed Json.NET tokens into display values: emptiness checks,
 * date and time strings, address lines, decimals, file extensions and file sizes. Each date helper
 * parses the token's text with DateTime.TryParse under the current culture and treats a year of 1
 * as "no date", so failed parses yield an empty string, and StringToDateTime and
 * DifferenceBetweenDates share that rule. GetFileSize builds on DecimalFormat, and no method keeps
 * state.
 */
using Newtonsoft.Json.Linq;
using System;

namespace SysaVo.Services
{
    public static class JObjectHelper
    {
        /// <summary>
        /// True for a C# null, an empty array or object, an empty string or a JSON null; a string
        /// of spaces or a number 0 counts as not empty.
        /// </summary>
        public static bool IsNullOrEmpty(JToken jToken)
        {
            return jToken is null ||
                   (jToken.Type == JTokenType.Array && !jToken.HasValues) ||
                   (jToken.Type == JTokenType.Object && !jToken.HasValues) ||
                   (jToken.Type == JTokenType.String && jToken.ToString() == String.Empty) ||
                   (jToken.Type == JTokenType.Null);
        }
        /// <summary>
        /// True only when the token exists, its text is not the literal "null" and it holds some
        /// non-whitespace character.
        /// </summary>
        public static bool GetVisibility(this JToken jToken)
        {
            if (jToken != null &&
                jToken.ToString() != "null" &&
                !string.IsNullOrWhiteSpace(jToken?.ToString()))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Same test as GetVisibility, but also false when the text is exactly "0" or "0.00".
        /// </summary>
        public static bool GetVisibilityFilterZero(JToken jToken)
        {
            if ((jToken != null && jToken.ToString() != "null" && !string.IsNullOrWhiteSpace(jToken?.ToString().Trim())) &&
                (jToken?.ToString() != "0" && jToken?.ToString() != "0.00")
            )
            {
                return true;
            }

            return false;
        }
        public static string ShortDateParser(JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                // A failed parse leaves DateParse at its default, whose year is 1, so the check
                // below also rejects unparsable text.
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    return DateParse.ToString("dd/MM");
                }
            }
            return string.Empty;
        }
        public static string LongDateParser(JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    return DateParse.ToString("dd 'de' MMMM 'de' yyyy");
                }
            }
            return string.Empty;
        }
        public static string DateParser(JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    // Compared by date alone against the device clock, so any time on today's date
                    // gives "Hoje" and any time tomorrow gives "Amanhã"; every other day falls
                    // through to the numeric format.
                    if (DateParse.Date == DateTime.Now.Date)
                    {
                        return "Hoje";
                    }

                    if (DateParse.Date == DateTime.Now.Date.AddDays(1))
                    {
                        return "Amanhã";
                    }

                    return DateParse.ToString("dd/MM/yyyy");
                }
            }
            return string.Empty;
        }
        public static string TimeParser(JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    return DateParse.ToString("HH:mm");
                }
            }
            return string.Empty;
        }
        public static string DateTimeParser(this JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    return DateParse.ToString("dd/MM/yyyy - HH:mm");
                }
            }
            return string.Empty;
        }
        public static DateTime StringToDateTime(JToken jToken)
        {
            if (jToken != null && !string.IsNullOrWhiteSpace(jToken.ToString()))
            {
                DateTime.TryParse(jToken.ToString(), out var DateParse);
                if (DateParse.Year > 1)
                {
                    return DateParse;
                }
            }
            return DateTime.MinValue;
        }
        public static TimeSpan DifferenceBetweenDates(JToken date1, JToken date2)
        {
            var d1 = StringToDateTime(date1);
            var d2 = StringToDateTime(date2);
            // Positive when date2 is later: 10:00 to 12:30 on the same day gives 02:30:00. An
            // unparsable side becomes DateTime.MinValue, so the result then spans back to year 1.
            TimeSpan differenceDate = d2 - d1;
            return differenceDate;
        }
        public static string FullAddress(JToken street, JToken number, JToken complement, JToken unit, JToken neighbourhood, JToken city, JToken state, JToken postalCode = null, JToken block = null, JToken lot = null, JToken blockcomplement = null)
        {
            // street is dereferenced without a null check, so a null street throws; every other
            // part is optional and added with its own separator.
            var address = street.ToString(); 
            address += number is not null && !string.IsNullOrEmpty(number.ToString()) ? $", {number.ToString().Replace(", ", "")}" : "";
            address += complement is not null && !string.IsNullOrEmpty(complement.ToString()) ? $", {complement}" : "";
            // unit, block, lot and blockcomplement are skipped when their text is "0", as well as
            // when null or empty.
            address += blockcomplement is not null && !string.IsNullOrEmpty(blockcomplement.ToString()) && blockcomplement.ToString() != "0" ? $" - {blockcomplement}" : "";
            // Strips an existing " - Unid. " or "Unid. " prefix before adding ", Unid. ", so a
            // unit of "Unid. 3" yields ", Unid. 3" rather than a repeated label.
            address += unit is not null && !string.IsNullOrEmpty(unit.ToString()) && unit.ToString() != "0" ? $", Unid. {unit.ToString().Replace(" - Unid. ", "").Replace("Unid. ", "")}" : "";
            address += block is not null && !string.IsNullOrEmpty(block.ToString()) && block.ToString() != "0" ? $", Quadra: {block}" : "";
            address += lot is not null && !string.IsNullOrEmpty(lot.ToString()) && lot.ToString() != "0" ? $", Lote: {lot}" : "";
            address += neighbourhood is not null && !string.IsNullOrEmpty(neighbourhood.ToString()) ? $", {neighbourhood}" : "";
            address += city is not null && !string.IsNullOrEmpty(city.ToString()) ? $", {city}" : "";
            address += state is not null && !string.IsNullOrEmpty(state.ToString()) ? $", {state}" : "";
            // Only a null check here, so a postal code with empty text still adds " - CEP: ".
            address += postalCode is not null ? $" - CEP: {postalCode}" : "";
            return address;
        }
        public static string MediumAddress(JToken street, JToken number, JToken complement, JToken unit = null)
        {
            var address = street.ToString();
            address += number is not null && !string.IsNullOrEmpty(number.ToString()) ? $", {number.ToString().Replace(", ", "")}" : "";
            address += complement is not null && !string.IsNullOrEmpty(complement.ToString()) ? $", {complement}" : "";
            address += unit is not null && !string.IsNullOrEmpty(unit.ToString()) && unit.ToString() != "0" ? $", Unid. {unit.ToString().Replace(" - Unid. ", "").Replace("Unid. ", "")}" : "";
            return address;
        }
        public static string ShortAddress(JToken neighbourhood, JToken city, JToken state)
        {
            // Interpolating a null token inserts nothing, so a null neighbourhood and state with
            // city "X" give ", X - ".
            return $"{neighbourhood}, {city} - {state}";
        }
        public static decimal DecimalFormat(JToken dec)
        {
            if (dec == null || string.IsNullOrWhiteSpace(dec.ToString()))
            {
                return 0;
            }

            // Every dot becomes a comma before parsing under the current culture, so "12.5" reads
            // as 12.5 where the comma is the decimal separator; null, blank or unparsable text
            // gives 0.
            if (decimal.TryParse(dec.ToString().Replace(".", ","), out decimal result))
            {
                return result;
            }

            return decimal.Zero;
        }
        public static decimal CurrencyFormat(JToken currency)
        {
            if (currency == null || string.IsNullOrWhiteSpace(currency.ToString()))
            {
                return decimal.Zero;
            }

            if (decimal.TryParse(currency.ToString().Replace(".", ","), out decimal result))
            {
                return result;
            }

            return decimal.Zero;
        }
        public static string GetFileExtension(JToken fileName)
        {
            if (string.IsNullOrEmpty(fileName.ToString()))
                return string.Empty;

            try
            {
                // The text after the last dot: "a.tar.gz" gives "gz", and a name with no dot comes
                // back whole.
                var arr = fileName.ToString().Split('.');
                return arr[arr.Length - 1];
            }
            catch
            {
                return string.Empty;
            }
        }
        public static string GetFileSize(JToken byteSize)
        {
            if (byteSize == null)
                return null;

            var number = DecimalFormat(byteSize);
            // 1048576 is 1024 × 1024. Math.Round on a decimal rounds halves to even, so 1572864
            // bytes (1.5 MB) gives "2 MB", 2560 bytes gives "2 KB" and 512 bytes or fewer give "0
            // KB"; unparsable text counts as 0.
            if (number >= 1048576)
            {
                return $"{Math.Round(number / 1048576)} MB";
            }
            else
            {
                return $"{Math.Round(number / 1024)} KB";
            }
        }
    }
}
