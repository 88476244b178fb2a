/*
 * Gets the current Firebase Cloud Messaging registration token, returning an empty string if the
 * request fails.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Extensions;
using Android.Util;
using Firebase.Messaging;
using SysaVo.Services;

// Implementa o método que busca o token do Firebase

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.FirebaseTokenService))]
namespace SysaVo.Droid.Services
{
    public class FirebaseTokenService : IFirebaseTokenService
    {
        public static Android.App.Activity Activity { get; set; }

        public async Task<string> GetTokenAsync()
        {
            string result;
            try
            {
                // AsAsync turns the Google Play services Task into an awaitable whose result is
                // read as a Java string.
                var firebaseToken = await FirebaseMessaging.Instance.GetToken().AsAsync<Java.Lang.String>();

                result = firebaseToken.ToString();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                // Callers get an empty string, never an exception, when the token cannot be read.
                result = "";
            }

            return result;
        }
    }
}
