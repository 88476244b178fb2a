/*
 * Android renderer for the Xamarin.Forms DatePicker. It clears the native view's background and
 * replaces the date dialog's two buttons. The positive button commits the chosen date, and the
 * negative one resets the element's Date to default(DateTime). OnElementChanged must run before
 * the dialog opens, because the dialog's date callback writes through the datePicker field it
 * stores.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// Renderer que permite apagar a data selecionada no picker

[assembly: ExportRenderer(typeof(DatePicker), typeof(CustomDatePickerFilterRenderer))]
namespace SysaVo.Droid.Controls
{
    class CustomDatePickerFilterRenderer : DatePickerRenderer
    {
        DatePickerDialog pickerDialog;
        /// <summary>
        /// Element currently attached to this renderer: set from NewElement and cleared when the
        /// old element detaches.
        /// </summary>
        DatePicker datePicker;

        public CustomDatePickerFilterRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                datePicker = null;
            }

            if (e.NewElement != null)
            {
                datePicker = e.NewElement;
            }

            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackground(gd);
            }
        }

        protected override DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            pickerDialog = new DatePickerDialog(Context, (o, e) =>
            {
                datePicker.Date = e.Date;
                ((IElementController)datePicker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }, year, month, day);

            // Buttons -1 and -2 are Android's positive and negative dialog buttons, and their
            // click handlers become OnDone and OnCancel.
            pickerDialog.SetButton(-1, "Selecionar", OnDone);
            pickerDialog.SetButton(-2, "Limpar filtro", OnCancel);

            return pickerDialog;
        }

        private void OnCancel(object sender, DialogClickEventArgs e)
        {
            datePicker?.Unfocus();
            Element.Date = default;
        }

        private void OnDone(object sender, DialogClickEventArgs e)
        {
            datePicker?.Unfocus();

            // Dirty Hack - force reset do picker
            if (((DatePickerDialog)sender).DatePicker.DateTime.Date == DateTime.Now.Date)
            {
                // Writing a value equal to the current Date raises no property change. So when
                // today is picked, a different date goes in first and the second write is then
                // always a change.
                Element.Date = new DateTime(1901, 1, 1);
                Element.Date = DateTime.Now;
            }
            else
                Element.Date = ((DatePickerDialog)sender).DatePicker.DateTime;
        }
    }
}
