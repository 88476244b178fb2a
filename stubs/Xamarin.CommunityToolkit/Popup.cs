// Stand-in for Xamarin.CommunityToolkit (the real library can't be had here).
// The popup that the app's dialogs derive from and that view models close with a result.

using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// A view shown over the page at Size. Dismiss closes it with a result, which the Dismissed
    /// event carries.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Popup : VisualElement
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Popup), null,
                propertyChanged: (b, o, n) => ((Popup)b).OnContentChanged((View)o, (View)n));

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), default(Size));

        public static readonly BindableProperty IsLightDismissEnabledProperty =
            BindableProperty.Create(nameof(IsLightDismissEnabled), typeof(bool), typeof(Popup), true);

        public event EventHandler<PopupDismissedEventArgs> Dismissed;

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>Whether a tap outside the popup closes it.</summary>
        public bool IsLightDismissEnabled
        {
            get => (bool)GetValue(IsLightDismissEnabledProperty);
            set => SetValue(IsLightDismissEnabledProperty, value);
        }

        public void Dismiss(object result)
        {
            Dismissed?.Invoke(this, new PopupDismissedEventArgs(result));
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null)
                SetInheritedBindingContext(Content, BindingContext);
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
                oldContent.Parent = null;
            if (newContent != null)
                newContent.Parent = this;
        }
    }

    public class PopupDismissedEventArgs : EventArgs
    {
        public PopupDismissedEventArgs(object result)
        {
            Result = result;
        }

        public object Result { get; }
    }
}
