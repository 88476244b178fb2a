using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A rounded option chip with an optional icon; it looks selected when its collection view
    /// selects it.
    /// </summary>
    public partial class CustomOptionView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomOptionView));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(CustomOptionView));

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Key of an application style for this view; a key that names no style changes nothing.
        /// </summary>
        public static readonly BindableProperty StyleRefProperty =
            BindableProperty.Create(nameof(StyleRef), typeof(string), typeof(CustomOptionView),
                propertyChanged: (bindable, oldValue, newValue) => ((CustomOptionView)bindable).ApplyStyleRef((string)newValue));

        public string StyleRef
        {
            get => (string)GetValue(StyleRefProperty);
            set => SetValue(StyleRefProperty, value);
        }

        public CustomOptionView()
        {
            InitializeComponent();
        }

        void ApplyStyleRef(string key)
        {
            if (key != null && Application.Current != null && Application.Current.Resources.TryGetValue(key, out object style) && style is Style)
            {
                Style = (Style)style;
            }
        }
    }
}
