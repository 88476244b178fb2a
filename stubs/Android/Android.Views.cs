// Stand-in for Android.Views, Android.Views.InputMethods and Android.Widget of Mono.Android (the real
// library can't be had here): views keep their state (id, background, padding, focus, children) but
// draw nothing.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// Ids start at 0 here, while the platform's default is View.NO_ID (-1); FindViewById(0)
        /// still finds nothing.
        /// </summary>
        public int Id { get; set; }

        public ViewGroup Parent { get; internal set; }

        public Android.Graphics.Drawables.Drawable Background { get; private set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public bool IsFocused { get; private set; }

        /// <summary>The token of the window the view is in; null while it isn't in one.</summary>
        public Android.OS.IBinder WindowToken
        {
            get
            {
                View view = this;
                while (view.Parent != null)
                    view = view.Parent;
                return (view as DecorView)?.Token;
            }
        }

        public event EventHandler Click;

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);

        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual View FindViewById(int id) => id != 0 && Id == id ? this : null;

        public virtual View FindFocus() => IsFocused ? this : null;

        /// <summary>
        /// Always takes focus and returns true, even for a view that isn't focusable, which the
        /// platform refuses by returning false.
        /// </summary>
        public bool RequestFocus()
        {
            View root = this;
            while (root.Parent != null)
                root = root.Parent;
            root.FindFocus()?.ClearFocus();
            IsFocused = true;
            return true;
        }

        public virtual void ClearFocus() => IsFocused = false;

        public bool PerformClick()
        {
            var click = Click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        /// <summary>
        /// A child that already has a parent is silently moved out of it, where the platform throws
        /// IllegalStateException.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        public override View FindViewById(int id)
        {
            if (base.FindViewById(id) is View self)
                return self;
            foreach (var child in children)
                if (child.FindViewById(id) is View found)
                    return found;
            return null;
        }

        public override View FindFocus()
        {
            if (base.FindFocus() is View self)
                return self;
            foreach (var child in children)
                if (child.FindFocus() is View found)
                    return found;
            return null;
        }

        /// <summary>Clears the focus of this view and of any child holding it.</summary>
        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var child in children)
                child.ClearFocus();
        }
    }

    /// <summary>The root view of a window.</summary>
    public sealed class DecorView : ViewGroup
    {
        internal DecorView() : base(Android.App.Application.Context)
        {
        }

        internal Android.OS.IBinder Token { get; } = new Android.OS.Binder();
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new DecorView();
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    /// <summary>The soft keyboard: shown for a window, hidden by that window's token.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        Android.OS.IBinder shownFor;

        public bool IsActive => shownFor != null;

        /// <summary>
        /// The flags are ignored and any view inside a window shows the keyboard, while the
        /// platform returns false unless the view is the one the input method is serving.
        /// </summary>
        public bool ShowSoftInput(View view, int flags)
        {
            shownFor = view?.WindowToken;
            return shownFor != null;
        }

        /// <summary>Hides the keyboard if it is shown for the window of that token.</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            // The flags are ignored here, so ImplicitOnly also hides a keyboard that was shown
            // explicitly, unlike the platform.
            if (windowToken == null || windowToken != shownFor)
                return false;
            shownFor = null;
            return true;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; } = "";

        public string Hint { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>The drawable resource id shown, 0 for none.</summary>
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId) => ImageResource = resId;
    }

    /// <summary>
    /// A search field laid out as the framework does: the magnifier icon and the plate, which holds the
    /// text field and the close button, each with its framework id.
    /// </summary>
    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
            var res = context.Resources;
            var icon = new ImageView(context) { Id = res.GetIdentifier("android:id/search_mag_icon", null, null) };
            var plate = new LinearLayout(context) { Id = res.GetIdentifier("android:id/search_plate", null, null) };
            TextField = new EditText(context) { Id = res.GetIdentifier("android:id/search_src_text", null, null) };
            var close = new ImageView(context) { Id = res.GetIdentifier("android:id/search_close_btn", null, null) };
            plate.AddView(TextField);
            plate.AddView(close);
            AddView(icon);
            AddView(plate);
        }

        internal EditText TextField { get; }

        public string Query => TextField.Text;

        public string QueryHint
        {
            get => TextField.Hint;
            set => TextField.Hint = value;
        }

        /// <summary>
        /// The submit argument is ignored and nothing is submitted, unlike the platform, which
        /// submits a non-empty query when submit is true.
        /// </summary>
        public void SetQuery(string query, bool submit) => TextField.Text = query ?? "";
    }

    /// <summary>A date chooser; months count from 0 as in the platform.</summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public int Year { get; private set; } = DateTime.Today.Year;

        public int Month { get; private set; } = DateTime.Today.Month - 1;

        public int DayOfMonth { get; private set; } = DateTime.Today.Day;

        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var date = new DateTime(year, month + 1, dayOfMonth);
            Year = date.Year;
            Month = date.Month - 1;
            DayOfMonth = date.Day;
        }
    }
}
