/*
 * Subclasses Xamarin.Forms TimePicker, adding no behavior beyond the base constructor.
 */
namespace SysaVo.Controls
{
    public class CustomTimePicker : Xamarin.Forms.TimePicker
    {
        public CustomTimePicker() : base()
        {

        }
    }
}
