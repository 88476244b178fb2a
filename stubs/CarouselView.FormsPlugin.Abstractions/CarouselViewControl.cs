// Stand-in for CarouselView.FormsPlugin (the real library can't be had here).
// Only what the new building gallery sets on it (shown on iOS only): the items, the position
// and the look of its arrows and indicators, all kept as set.

using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>Index of the item shown.</summary>
        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public CarouselViewOrientation Orientation { get; set; }

        public bool ShowIndicators { get; set; }

        public IndicatorsShape IndicatorsShape { get; set; }

        public Color ArrowsBackgroundColor { get; set; }

        public Thickness ArrowsParentMargin { get; set; }

        public VerticalArrowsPosition VerticalArrowsPosition { get; set; }
    }

    public enum CarouselViewOrientation
    {
        Horizontal
    }

    public enum IndicatorsShape
    {
        Square
    }

    public enum VerticalArrowsPosition
    {
        Center
    }
}
