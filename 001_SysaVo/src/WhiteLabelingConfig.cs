using System;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo
{
    /// <summary>
    /// The brand this build is made for, read from the app's settings (appsettings.json, built
    /// into the app): its name, the back end's addresses and its colour dictionary.
    /// </summary>
    public class WhiteLabelingConfig
    {
        public static WhiteLabelingConfig Instance { get; } = new WhiteLabelingConfig();

        readonly JObject settings;

        WhiteLabelingConfig()
        {
            using var stream = typeof(WhiteLabelingConfig).Assembly.GetManifestResourceStream("appsettings.json");
            using var reader = new System.IO.StreamReader(stream);
            settings = JObject.Parse(reader.ReadToEnd());
        }

        public string Brand => (string)settings["Brand"];
        public string Name => (string)settings["Name"];
        public string ApiUri => (string)settings["ApiUri"];
        public string Host => (string)settings["Host"];
        public string AppResourceFile => (string)settings["AppResourceFile"];

        /// <summary>
        /// Merges the brand's colours (the Primary key) and the app's styles into the
        /// application's resources.
        /// </summary>
        public void Init()
        {
            var brand = Type.GetType($"SysaVo.Resources.Colors.{Brand}");
            var resources = Application.Current.Resources;
            resources.MergedDictionaries.Add((ResourceDictionary)Activator.CreateInstance(brand));
            resources.MergedDictionaries.Add(new Resources.Styles());
        }
    }
}
