using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/Alvera.xaml")]
    public class Alvera : ResourceDictionary
    {
        public Alvera() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (Alvera).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/Alvera.xaml",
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
            var color = new Color(0.988235294818878, 0.250980406999588, 0.0784313753247261, 1.0);
            Alvera alvera;
            VisualDiagnostics.RegisterSourceInfo((object) (alvera = this), new Uri("Resources/Colors/Alvera.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            alvera.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<Alvera>(this, typeof(Alvera));
        }
    }
}
