using Android.Content;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Views;

// Renderer para manter a cor de fundo do entry sempre transparente
// Fazer com que nunca fique "cinza" após perder foco

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace SysaVo.Droid.Controls
{
    /// <summary>
    /// Gives the entry a transparent background so it keeps no underline; it clears the same
    /// padding as the editor.
    /// </summary>
    class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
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
