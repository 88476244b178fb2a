using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace SysaVo.Resources.Colors
{
    [XamlFilePath("Resources/Colors/DalvoNo.xaml")]
    public class DalvoNo : ResourceDictionary
    {
        public DalvoNo() => InitializeComponent();

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (ResourceLoader.IsEnabled)
                if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery()
                {
                    AssemblyName = typeof (DalvoNo).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Resources/Colors/DalvoNo.xaml",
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
            var color = new Color(0.925490200519562, 0.400000005960464, 0.0313725508749485, 1.0);
            DalvoNo dalvoNo;
            VisualDiagnostics.RegisterSourceInfo((object) (dalvoNo = this), new Uri("Resources/Colors/DalvoNo.xaml" + ";assembly=" + "OBROTRA Demo", UriKind.RelativeOrAbsolute), 2, 2);
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            dalvoNo.Add("Primary", (object) color);
        }
        private void __InitComponentRuntime()
        {
          Xamarin.Forms.Xaml.Extensions.LoadFromXaml<DalvoNo>(this, typeof(DalvoNo));
        }
    }
}
