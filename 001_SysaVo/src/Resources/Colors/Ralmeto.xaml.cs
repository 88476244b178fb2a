using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/Ralmeto.xaml")]
    public class Ralmeto : ResourceDictionary
    {
        public Ralmeto() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (Ralmeto).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/Ralmeto.xaml",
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
            var color = new Color(0.686274528503418, 0.1568627506494522, 0.27450981736183167, 1.0);
            Ralmeto ralmeto;
            VisualDiagnostics.RegisterSourceInfo((object) (ralmeto = this), new Uri("Resources/Colors/Ralmeto.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            ralmeto.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<Ralmeto>(this, typeof(Ralmeto));
        }
    }
}
