using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/DravaraGaltefen.xaml")]
    public class DravaraGaltefen : ResourceDictionary
    {
        public DravaraGaltefen() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (DravaraGaltefen).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/DravaraGaltefen.xaml",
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
            var color = new Color(0.898039221763611, 0.674509823322296, 0.215686276555061, 1.0);
            DravaraGaltefen dravaraGaltefen;
            VisualDiagnostics.RegisterSourceInfo((object) (dravaraGaltefen = this), new Uri("Resources/Colors/DravaraGaltefen.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            dravaraGaltefen.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<DravaraGaltefen>(this, typeof(DravaraGaltefen));
        }
    }
}
