// Stand-in for Syncfusion.SfChart.XForms (the real library can't be had here).
// Colours and data point labels of a series.

using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }

        /// <summary>The segment colours, in item order, used when Palette is Custom.</summary>
        public IList<Color> CustomBrushes { get; set; }
    }

    public enum ChartColorPalette
    {
        Custom
    }

    public class ChartDataMarker : BindableObject
    {
        public bool ShowLabel { get; set; }

        public LabelContent LabelContent { get; set; }

        public DataMarkerLabelStyle LabelStyle { get; set; }
    }

    public enum LabelContent
    {
        Percentage
    }

    public class DataMarkerLabelStyle : BindableObject
    {
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DataMarkerLabelStyle), Color.Default);

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color BackgroundColor { get; set; }

        public double FontSize { get; set; }
    }

    /// <summary>The label of one data point: the item it belongs to and its text.</summary>
    public class ChartDataMarkerLabel
    {
        public object Data { get; set; }

        public string Label { get; set; }

        public DataMarkerLabelStyle LabelStyle { get; set; }
    }

    public class ChartDataMarkerLabelCreatedEventArgs : EventArgs
    {
        public ChartDataMarkerLabelCreatedEventArgs(ChartDataMarkerLabel dataMarkerLabel)
        {
            DataMarkerLabel = dataMarkerLabel;
        }

        public ChartDataMarkerLabel DataMarkerLabel { get; }
    }
}
