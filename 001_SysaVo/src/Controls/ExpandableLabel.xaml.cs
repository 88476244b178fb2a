/*
 * Shows text in a label that switches between a truncated view and a full view. ReadMoreInfo flips
 * IsExpanded and swaps the caption, the arrow image and the label's line limit. On expand it saves
 * MaxLines in maxLinesBkp, and on collapse it writes that value back. Reading Text while
 * collapsed, when the text has at most 100 characters, marks the control as not expandable and
 * expands it once, so short text is shown in full.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableLabel : BaseControl
    {
        /// <summary>
        /// Holds MaxLines as it was at the last expand. Collapsing copies it back to LabelDetails,
        /// so it stays 0 until the first expand.
        /// </summary>
        public int maxLinesBkp;
        public string Text
        {
            get
            {
                // A null Text makes the lifted comparison false, so nothing changes. For example,
                // 80 characters while collapsed triggers an expand with unlimited lines, and
                // IsExpanded then becomes true, so later reads skip this block.
                if (!IsExpanded && ((string)GetValue(TextProperty))?.Length <= 100)
                {
                    IsExpandable = false;
                    // IsExpandable is a plain auto-property, so its change notification has to be
                    // raised by hand.
                    OnPropertyChanged("IsExpandable");
                    ReadMoreInfo(null, null);
                }
                return (string)GetValue(TextProperty);

            }
            set => SetValue(TextProperty, value);
        }
        public int MaxLines
        {
            get => (int)GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }
        public Style TextStyle
        {
            get => (Style)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }
        public Color MoreTextColor
        {
            get => (Color)GetValue(MoreTextColorProperty);
            set => SetValue(MoreTextColorProperty, value);
        }

        public bool IsExpanded { get; set; } = false;

        public bool IsExpandable { get; set; } = true;

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(string), null, BindingMode.TwoWay);

        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(int), null, BindingMode.TwoWay);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(Style), null, BindingMode.TwoWay);

        public static readonly BindableProperty MoreTextColorProperty = BindableProperty.Create(nameof(MoreTextColor), typeof(Color), typeof(Color), null, BindingMode.TwoWay);

        public ExpandableLabel()
        {
            InitializeComponent();
        }

        void ReadMoreInfo(object sender, EventArgs e)
        {
            if (IsExpanded)
            {
                TextReadMore.Text = "Ler mais";
                Arrow.Source = "header_expander_arrow_down.png";
                LabelDetails.LineBreakMode = LineBreakMode.TailTruncation;
                LabelDetails.MaxLines = maxLinesBkp;
            }
            else
            {
                maxLinesBkp = MaxLines;
                TextReadMore.Text = "Ler menos";
                Arrow.Source = "header_expander_arrow_up.png";
                // Clearing the property, rather than setting a value, returns the label to its
                // default line break mode while the line limit is lifted.
                LabelDetails.ClearValue(Label.LineBreakModeProperty);
                LabelDetails.MaxLines = -1;
            }

            // This flip comes last so that the branch above acts on the state from before this
            // call.
            IsExpanded = !IsExpanded;
        }

    }
}
