// Stand-in for FFImageLoading.Forms (the real library can't be had here).
// Only what the app sets on its images: a Xamarin.Forms Image with the loading options kept.

using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Image (Source, Aspect and the rest come from Image) that also holds a placeholder for
    /// while its source loads and the caching and decoding options.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);

        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }

        /// <summary>Decode the image at the size of the view rather than its own size.</summary>
        public bool DownsampleToViewSize { get; set; }

        /// <summary>Wait before loading, in milliseconds.</summary>
        public int? LoadingDelay { get; set; }

        public CacheType? CacheType { get; set; }

        public bool FadeAnimationEnabled { get; set; } = true;
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All
    }
}
