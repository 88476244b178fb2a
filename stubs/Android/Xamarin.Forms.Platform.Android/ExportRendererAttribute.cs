// Stand-in for ExportRendererAttribute of Xamarin.Forms.Platform.Android (the real library can't be had
// here): [assembly: ExportRenderer(typeof(View), typeof(Renderer))] registers a renderer for a view type.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
