/*
 * Declares a Xamarin.Forms View holding a bindable string Source and a plain string Aspect.
 */
using Xamarin.Forms;

namespace SysaVo.Controls
{
    public class ZoomImageView : View
    {
        /// <summary>
        /// Plain property, so bindings and styles cannot target it and changing it raises no
        /// property notification.
        /// </summary>
        public string Aspect { get; set; }

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(
                propertyName: nameof(Source),
                returnType: typeof(string),
                declaringType: typeof(ZoomImageView));

        public string Source
        {
            get
            {
                return (string)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }
    }
}
