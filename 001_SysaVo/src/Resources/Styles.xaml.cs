/*
 * Provides an empty Styles resource dictionary and a XAML markup extension that turns a Text key
 * into a localized string, read from the resource file named by WhiteLabelingConfig for the
 * current culture.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Licensing;
using System;
using System.Diagnostics.Contracts;
using System.Reflection;
using System.Globalization;
using System.Resources;

namespace SysaVo.Resources
{
    public partial class Styles : ResourceDictionary
    {
    }

    [ContentProperty("Text")]
    public class TranslateExtension: IMarkupExtension
    {
        /// <summary>
        /// Read once, when the type is first used.
        /// </summary>
        static string ResourceId = WhiteLabelingConfig.Instance.AppResourceFile;
        
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key returns null without any lookup.
            if(Text == null) return null;
            return GetValue(Text);
        }

        public static string GetValue(string text)
        {
            // A new ResourceManager is built on every call.
            var resourceManager = new ResourceManager(TranslateExtension.ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            return resourceManager.GetString(text, CultureInfo.CurrentCulture);
        }
    }

}
