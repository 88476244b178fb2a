/*
 * Wraps Xamarin.Essentials geolocation in two calls, one for a fresh fix and one for the cached
 * last fix, each logging the coordinates to the console and returning null when no location is
 * available or an exception occurs.
 */
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace SysaVo.Services
{
    public static class LocationService
    {
        public static async Task<Location> GetCurrentLocation()
        {
            try
            {
                // Asks for the best accuracy with a 10-second timeout; the token source is never
                // cancelled here, so that timeout alone bounds the wait.
                var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10));
                var cts = new CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cts.Token);

                // A null result falls through to return null, as does every caught exception,
                // which is only written to the console.
                if (location != null)
                {
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                    return location;
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                Console.WriteLine(fnsEx.Message);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                Console.WriteLine(fneEx.Message);
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
               Console.WriteLine(pEx.Message);
            }
            catch (Exception ex)
            {
                // Unable to get location
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        public static async Task<Location> GetLastKnowLocation()
        {
            try
            {
                // Returns the platform's cached location without requesting a new fix, so it can
                // be stale or null.
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                    return location;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
