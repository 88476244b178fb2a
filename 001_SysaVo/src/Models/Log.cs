/*
 * Records one HTTP-style call, meaning its method, URI, payload, response and time, for display.
 */
using System;

namespace SysaVo.Models
{
    public class Log
    {
        public string Method { get; set; }
        public string Uri { get; set; }
        public string MethodUri { get => $"{Method}: {Uri}"; }
        public string Payload { get; set; }
        public string Response { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Uses 24-hour format in brackets, e.g. 14:05:09 becomes "[14:05:09]"; the date is
        /// dropped.
        /// </summary>
        public string FormattedTimestamp { get => Timestamp.ToString("[HH:mm:ss]"); }
    }
}
