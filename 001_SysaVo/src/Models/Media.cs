/*
 * Describes a media file by name, extension and location strings, plus a Xamarin.Forms ImageSource
 * for display, mapped to camelCase JSON keys.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SysaVo.Models
{
    public class Media : BaseModel
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }

        [JsonProperty("fileUri")]
        public string FileUri { get; set; }

        /// <summary>
        /// Despite its name this holds a string, not a System.IO.Stream.
        /// </summary>
        [JsonProperty("stream")]
        public string Stream { get; set; }

        [JsonProperty("imageSource")]
        public ImageSource ImageSource { get; set; }

        [JsonProperty("uri")]
        public string Uri { get; set; }
    }
}
