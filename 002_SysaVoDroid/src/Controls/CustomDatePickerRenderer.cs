using Android.Content;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

// Renderer para manter a cor de fundo do datepicker sempre transparente
// Fazer com que nunca fique "cinza" após perder foco

[assembly: ExportRenderer(typeof(DatePicker), typeof(CustomDatePickerRenderer))]
namespace SysaVo.Droid.Controls
{
    /// <summary>
    /// Replaces the platform background with a transparent drawable so the date picker never shows
    /// its default underline or gray fill.
    /// </summary>
    class CustomDatePickerRenderer : DatePickerRenderer
    {
        public CustomDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackground(gd);
            }
        }
    }
}
