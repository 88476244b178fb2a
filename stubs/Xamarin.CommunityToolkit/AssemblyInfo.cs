// Stand-in for Xamarin.CommunityToolkit (the real library can't be had here).
// The XAML prefix xct (http://xamarin.com/schemas/2020/toolkit) names the views and behaviours.

using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]

// Namespaces that some files name in a using but take nothing from.
namespace Xamarin.CommunityToolkit.Effects
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    internal static class NamespacePlaceholder
    {
    }
}
