using Xamarin.Forms;

namespace SysaVo.Controls
{
    public class CustomEditor : Editor
    {
        /// <summary>
        /// The editor never measures shorter than this, so an empty auto-sizing editor keeps a
        /// usable height.
        /// </summary>
        public static readonly BindableProperty MinHeightProperty =
            BindableProperty.Create(nameof(MinHeight), typeof(double), typeof(CustomEditor), 0d,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomEditor)bindable).InvalidateMeasure());

        public double MinHeight
        {
            get => (double)GetValue(MinHeightProperty);
            set => SetValue(MinHeightProperty, value);
        }

        /// <summary>
        /// Another name for AutoSize.
        /// </summary>
        public EditorAutoSizeOption AutoSizeOption
        {
            get => AutoSize;
            set => AutoSize = value;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var size = base.OnMeasure(widthConstraint, heightConstraint);

            if (size.Request.Height < MinHeight)
            {
                size.Request = new Size(size.Request.Width, MinHeight);
            }

            return size;
        }
    }
}
