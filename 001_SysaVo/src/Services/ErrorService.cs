using System;
using System.Diagnostics;

namespace SysaVo.Services
{
    /// <summary>
    /// Reports errors that the app catches and goes on from; there is no crash-reporting
    /// service, so they are written to the debug output.
    /// </summary>
    public static class ErrorService
    {
        public static void ApiError(Exception error, string action, string extra)
        {
            Debug.WriteLine($"API error in {action} {extra}: {error}");
        }

        public static void CrashesTrackError(Exception error, string where, string method, string extra)
        {
            Debug.WriteLine($"Error in {where} {method} {extra}: {error}");
        }
    }
}
