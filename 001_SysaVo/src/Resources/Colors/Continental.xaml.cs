using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/Continental.xaml")]
    public class Continental : ResourceDictionary
    {
        public Continental() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (Continental).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/Continental.xaml",
                    Instance = (object) this
                }))
                {
                    this.__InitComponentRuntime();
                    return;
                }
            if (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null)
            {
                __InitComponentRuntime();
                return;
            }
            var color = new Color(0.207843139767647, 0.247058823704719, 0.537254928541183, 1.0);
            Continental continental;
            VisualDiagnostics.RegisterSourceInfo((object) (continental = this), new Uri("Resources/Colors/Continental.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            continental.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<Continental>(this, typeof(Continental));
        }
    }
}
