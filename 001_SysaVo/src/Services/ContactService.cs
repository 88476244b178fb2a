/*
 * Builds tel:, mailto: and wa.me URIs from contact data and hands each to the Xamarin.Essentials
 * Launcher.
 */
using System;
using System.Linq;
using Xamarin.Essentials;

namespace SysaVo.Services
{
    /// <summary>
    /// Opens the phone's dialer, e-mail or WhatsApp for a contact; a failure is only reported.
    /// </summary>
    public static class ContactService
    {
        public static void Call(string phone)
        {
            // Only digits survive, e.g. "(11) 98765-4321" becomes "11987654321"; null becomes
            // "tel:".
            Open($"tel:{Digits(phone)}");
        }

        public static void Email(string to, string subject, string body)
        {
            // Subject and body are escaped, with null treated as empty; the address goes in
            // unescaped.
            Open($"mailto:{to}?subject={Uri.EscapeDataString(subject ?? "")}&body={Uri.EscapeDataString(body ?? "")}");
        }

        public static void WhatsApp(string phone, string message)
        {
            // Brazilian numbers are sent with the country code.
            var digits = Digits(phone);
            // "11 98765-4321" becomes "5511987654321"; digits already starting with 55 are left as
            // they are.
            if (!digits.StartsWith("55"))
                digits = "55" + digits;
            Open($"https://wa.me/{digits}?text={Uri.EscapeDataString(message ?? "")}");
        }

        static string Digits(string phone)
        {
            return new string((phone ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Being async void, callers return before the launch finishes and cannot catch failures,
        /// so errors are caught here and logged with the URI.
        /// </summary>
        static async void Open(string uri)
        {
            try
            {
                await Launcher.OpenAsync(uri);
            }
            catch (Exception ex)
            {
                ErrorService.CrashesTrackError(ex, nameof(ContactService), nameof(Open), uri);
            }
        }
    }
}
