using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/IxdeTo.xaml")]
    public class IxdeTo : ResourceDictionary
    {
        public IxdeTo() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (IxdeTo).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/IxdeTo.xaml",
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
            var color = new Color(0.509803950786591, 0.584313750267029, 0.278431385755539, 1.0);
            IxdeTo ixdeTo;
            VisualDiagnostics.RegisterSourceInfo((object) (ixdeTo = this), new Uri("Resources/Colors/IxdeTo.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            ixdeTo.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<IxdeTo>(this, typeof(IxdeTo));
        }
    }
}
