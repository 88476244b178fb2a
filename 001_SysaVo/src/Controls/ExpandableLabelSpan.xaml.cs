/*
 * Shows text cut to a character limit, with a toggle between the shortened and the full text. The
 * Text getter stores each non-empty value in textBkp and shortens it while collapsed. On its first
 * non-empty read, short text lowers the limit, blanks both captions and expands once. ReadMoreInfo
 * flips IsExpanded, fills the TextFull and TextReadMore spans, and saves or restores the line
 * limit of LabelDetails.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableLabelSpan : BaseControl
    {
        /// <summary>
        /// Holds MaxLines as it was at expansion so that collapsing can restore it.
        /// </summary>
        public int maxLinesBkp;
        public string textBkp;
        public string Text
        {
            get
            {
                string value = (string)GetValue(TextProperty);

                //Para resolver o problema de o text ser carregar com 60 caracteres quando tem maxLenght que é menor nao muda para sempre apartir daí
                if (!string.IsNullOrEmpty(value))
                {
                    // Keeps the current non-empty text as the full source; the shortened text
                    // below is only returned, never stored.
                    textBkp = value;
                    // Runs once per control, on the first read that sees non-empty text.
                    if (!isLoaded)
                    {
                        isLoaded = true;
                        // With 40 characters against a limit of 60, the limit becomes 40, both
                        // captions are emptied and the control expands, so the whole text shows
                        // with no caption.
                        if (value.Length < maxLenght)
                        {
                            maxLenght = value.Length;
                            readMoreTxt = "";
                            readLessTxt = "";
                            ReadMoreInfo(null, null);
                        }
                    }
                    // While collapsed, 100 characters come back as the first 60 with trailing
                    // spaces removed; expanded text comes back whole.
                    if (!IsExpanded && !(value.Length < maxLenght))
                    {
                        return textBkp.Substring(0, maxLenght).TrimEnd();
                    }
                }
                return (string)GetValue(TextProperty);
            }
            set => SetValue(TextProperty, value);
        }

        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public Style TextStyle { get => (Style)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
        public Color MoreTextColor { get => (Color)GetValue(MoreTextColorProperty); set => SetValue(MoreTextColorProperty, value); }

        public bool IsExpanded { get; set; } = false;
        public bool IsExpandable { get; set; } = true;

        bool isLoaded = false;

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(string), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(int), default, BindingMode.TwoWay);
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(Style), default, BindingMode.TwoWay);
        public static readonly BindableProperty MoreTextColorProperty = BindableProperty.Create(nameof(MoreTextColor), typeof(Color), typeof(Color), default, BindingMode.TwoWay);

        /// <summary>
        /// Character count of the collapsed text; the getter may lower it to the length of short
        /// text.
        /// </summary>
        public int maxLenght = 60;
        public string readMoreTxt = "... ver mais";
        public string readLessTxt = " ver menos";

        public ExpandableLabelSpan()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Toggle handler; it expects textBkp to already hold the full text from the Text getter.
        /// </summary>
        void ReadMoreInfo(object sender, System.EventArgs e)
        {
            //Text readmore
            if (IsExpanded)
            {
                // Collapsing shows the same shortened text that the getter returns.
                TextFull.Text = textBkp.Substring(0, maxLenght).TrimEnd();
                TextReadMore.Text = readMoreTxt;

                //Number of lines
                LabelDetails.MaxLines = maxLinesBkp;
            }
            else
            {
                TextFull.Text = textBkp;
                TextReadMore.Text = readLessTxt;

                //Number of lines
                maxLinesBkp = MaxLines;
                // MaxLines is saved first, then -1 lifts the line limit.
                LabelDetails.MaxLines = -1;
            }
            IsExpanded = !IsExpanded;
        }
    }
}
