using Android.Content;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

// Renderer para manter a cor de fundo do editor sempre transparente
// Fazer com que nunca fique "cinza" após perder foco

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace SysaVo.Droid.Controls
{
    /// <summary>
    /// Gives the editor a transparent background so it keeps no platform underline or gray fill.
    /// </summary>
    class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent.ToArgb());
                // -1 leaves the left padding unchanged in this call and zeroes the other three
                // sides.
                Control.SetPadding(-1, 0, 0, 0);
                Control.SetBackground(gd);
            }
        }
    }
}
