// Stand-in for Syncfusion.SfChart.XForms (the real library can't be had here).
// A funnel series: its data, its selection and the labels of its data points.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Each item of ItemsSource is one segment; YBindingPath names the item's property that gives
    /// its size. When DataMarker.ShowLabel is set, every item gets a label with its share of the
    /// total, and DataMarkerLabelCreated lets the page change that label.
    /// </summary>
    public class FunnelSeries : ChartSeries
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(FunnelSeries), null,
                propertyChanged: (b, o, n) => ((FunnelSeries)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedDataPointColorProperty =
            BindableProperty.Create(nameof(SelectedDataPointColor), typeof(Color), typeof(FunnelSeries), Color.Default);

        public static readonly BindableProperty SelectedDataPointIndexProperty =
            BindableProperty.Create(nameof(SelectedDataPointIndex), typeof(int), typeof(FunnelSeries), -1);

        private readonly List<ChartDataMarkerLabel> labels = new List<ChartDataMarkerLabel>();
        private ChartDataMarker dataMarker;

        public event EventHandler<ChartDataMarkerLabelCreatedEventArgs> DataMarkerLabelCreated;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        public bool EnableTooltip { get; set; }

        /// <summary>
        /// This flag is only stored in this stub. A tap never selects a segment or changes
        /// SelectedDataPointIndex, whereas in Syncfusion a tap selects a segment when this flag is
        /// on.
        /// </summary>
        public bool EnableDataPointSelection { get; set; }

        public Color SelectedDataPointColor
        {
            get => (Color)GetValue(SelectedDataPointColorProperty);
            set => SetValue(SelectedDataPointColorProperty, value);
        }

        /// <summary>The selected item's index, -1 for none.</summary>
        public int SelectedDataPointIndex
        {
            get => (int)GetValue(SelectedDataPointIndexProperty);
            set => SetValue(SelectedDataPointIndexProperty, value);
        }

        public double MinWidth { get; set; }

        public ChartLegendIcon LegendIcon { get; set; }

        public ChartColorModel ColorModel { get; set; }

        public ChartDataMarker DataMarker
        {
            get => dataMarker;
            set
            {
                dataMarker = value;
                UpdateLabels();
            }
        }

        /// <summary>The labels shown on the segments, in item order.</summary>
        public IReadOnlyList<ChartDataMarkerLabel> DataMarkerLabels => labels;

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            UpdateLabels();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// This stub builds the labels whenever the items, their collection or DataMarker change.
        /// They always show each item's share of the total, whatever LabelContent holds, and
        /// XBindingPath plays no part. For example, sizes 30 and 10 give the labels 75% and 25%.
        /// Syncfusion can also label segments with their y values.
        /// </summary>
        private void UpdateLabels()
        {
            labels.Clear();
            if (dataMarker == null || !dataMarker.ShowLabel || ItemsSource == null)
                return;

            var items = ItemsSource.Cast<object>().ToList();
            var total = items.Sum(YValue);
            foreach (var item in items)
            {
                var share = total == 0 ? 0 : YValue(item) / total * 100;
                var label = new ChartDataMarkerLabel
                {
                    Data = item,
                    Label = share.ToString("0.##", CultureInfo.InvariantCulture) + "%",
                    LabelStyle = dataMarker.LabelStyle
                };
                labels.Add(label);
                DataMarkerLabelCreated?.Invoke(this, new ChartDataMarkerLabelCreatedEventArgs(label));
            }
        }

        private double YValue(object item)
        {
            var value = string.IsNullOrEmpty(YBindingPath) ? null : item?.GetType().GetProperty(YBindingPath)?.GetValue(item);
            return value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }

    public enum ChartLegendIcon
    {
        StraightLine
    }
}
