using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources
{
    /// <summary>
    /// {Resources:Image Source=introLight} gives the image file "introLight.png". Code calls it
    /// with a null service provider, which is fine because none is read.
    /// </summary>
    public class ImageExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Source))
            {
                return null;
            }

            return ImageSource.FromFile(Source + ".png");
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
