using Android.Content;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

// Renderer para manter a cor de fundo do picker sempre transparente
// Fazer com que nunca fique "cinza" após perder foco

[assembly: ExportRenderer(typeof(Picker), typeof(CustomPickerRenderer))]
namespace SysaVo.Droid.Controls
{
    /// <summary>
    /// Replaces the platform background with a transparent drawable so the picker never shows its
    /// default underline or gray fill.
    /// </summary>
    class CustomPickerRenderer: PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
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
