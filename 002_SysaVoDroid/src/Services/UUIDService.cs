/*
 * Returns the device's Android ID from Settings.Secure as its identifier, or an empty string if
 * reading it throws.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Provider;
using SysaVo.Services;
using Android.Content.PM;

#nullable enable

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.UUIDService))]
namespace SysaVo.Droid.Services
{
    public class UUIDService : IUUIDService
    {
        public string GetUUID()
        {
            var result = string.Empty;

            if (!string.IsNullOrWhiteSpace(result))
                return result;

            if (string.IsNullOrWhiteSpace(result) || result == "unknown" || result == "0")
            {
                try
                {
                    var context = Android.App.Application.Context;

                    {
                        // AndroidId is a 64-bit value as hex text which, from Android 8, differs
                        // per app signing key and user, and changes after a factory reset.
                        result = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged under the DeviceInfo tag, and result then stays
                    // empty.
                    Android.Util.Log.Warn("DeviceInfo", "Unable to get id: " + ex.ToString());
                }
            }

            return result;
        }

    }
}
