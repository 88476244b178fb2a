// Stand-in for the renderer bases of Xamarin.Forms.Platform.Android (the real library can't be had
// here): a renderer is bound to its element with SetElement, creates its native control and calls
// OnElementChanged, as the platform does; nothing is drawn.
using System;
using System.ComponentModel;
using Xamarin.Forms.Internals;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Binds Android renderers to Forms elements. SetElement moves the PropertyChanged and
    /// FocusChangeRequested subscriptions from the old element to the new one, then calls
    /// OnElementChanged, where each concrete renderer creates its native control the first time it
    /// gets a non-null element. A focus request sets the element's IsFocused. The date renderer
    /// also opens its dialog on a click or a focus request, and clears IsFocused when the dialog is
    /// dismissed or a date is set. Dispose unbinds the renderer by passing null.
    /// </summary>
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Widget.FrameLayout, IVisualElementRenderer
        where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                ((IVisualElementController)old).FocusChangeRequested -= OnFocusChangeRequested;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                ((IVisualElementController)element).FocusChangeRequested += OnFocusChangeRequested;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>Focus asked by the shared code (element.Focus()/Unfocus()): the element takes it.</summary>
        internal virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        public override void Dispose() => SetElement(null);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View
        where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // The EditText is created empty, and nothing here copies the element's text,
            // placeholder or other properties into it or back, unlike the platform renderer, which
            // keeps them in step.
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, global::Android.Widget.EditText>
    {
        public EditorRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.SearchView(Context));
        }
    }

    /// <summary>A date field: a click (or the element asking for focus) opens the date dialog.</summary>
    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        global::Android.App.DatePickerDialog dialog;

        public DatePickerRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                var text = new global::Android.Widget.EditText(Context);
                text.Click += (s, a) => ShowPickerDialog();
                SetNativeControl(text);
            }
        }

        internal override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            base.OnFocusChangeRequested(sender, e);
            if (e.Focus)
                ShowPickerDialog();
            else
                dialog?.Dismiss();
        }

        void ShowPickerDialog()
        {
            if (dialog?.IsShowing == true)
                return;
            var date = Element.Date;
            dialog = CreateDatePickerDialog(date.Year, date.Month - 1, date.Day);
            dialog.DismissEvent += (s, a) =>
                ((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            dialog.Show();
        }

        protected virtual global::Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day) =>
            new global::Android.App.DatePickerDialog(Context, (o, e) =>
            {
                Element.Date = e.Date;
                ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }, year, month, day);
    }
}
