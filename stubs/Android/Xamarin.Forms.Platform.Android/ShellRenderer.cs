// Stand-in for ShellRenderer and ShellItemRenderer of Xamarin.Forms.Platform.Android (the real library
// can't be had here): the shell renderer makes an item renderer for the current shell item; the item
// renderer holds the bottom tabs as buttons, one per visible section.
using System;
using System.Linq;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows a Shell's current item through an item renderer. SetElement subscribes to the shell
    /// and calls SwitchItem, which on each CurrentItem change removes and disposes the old item
    /// renderer and adds one for the new item; it does nothing when the item is null or unchanged.
    /// The item renderer rebuilds its buttons whenever its item or the item's sections change. A
    /// tap reselects the current section or proposes the tapped one.
    /// </summary>
    public interface IShellContext
    {
        AContext AndroidContext { get; }

        Shell Shell { get; }

        IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem);
    }

    public interface IShellItemRenderer : IDisposable
    {
        ShellItem ShellItem { get; set; }

        /// <summary>The item's bottom tabs.</summary>
        AView View { get; }
    }

    public class ShellRenderer : global::Android.Widget.FrameLayout, IVisualElementRenderer, IShellContext
    {
        IShellItemRenderer current;

        public ShellRenderer(AContext context) : base(context)
        {
        }

        public Shell Shell { get; private set; }

        AContext IShellContext.AndroidContext => Context;

        VisualElement IVisualElementRenderer.Element => Shell;

        AView IVisualElementRenderer.View => this;

        IShellItemRenderer IShellContext.CreateShellItemRenderer(ShellItem shellItem) => CreateShellItemRenderer(shellItem);

        protected virtual IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem) => new ShellItemRenderer(this);

        public void SetElement(VisualElement element)
        {
            if (Shell != null)
                Shell.PropertyChanged -= OnShellPropertyChanged;
            Shell = (Shell)element;
            if (Shell != null)
            {
                Shell.PropertyChanged += OnShellPropertyChanged;
                SwitchItem();
            }
        }

        void OnShellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Shell.CurrentItemProperty.PropertyName)
                SwitchItem();
        }

        void SwitchItem()
        {
            var item = Shell.CurrentItem;
            if (current?.ShellItem == item)
                return;
            if (current != null)
            {
                RemoveView(current.View);
                current.Dispose();
                current = null;
            }
            if (item == null)
                return;
            current = CreateShellItemRenderer(item);
            current.ShellItem = item;
            AddView(current.View);
        }

        public override void Dispose() => SetElement(null);
    }

    public class ShellItemRenderer : Java.Lang.Object, IShellItemRenderer
    {
        readonly global::Android.Widget.LinearLayout tabs;
        ShellItem shellItem;

        public ShellItemRenderer(IShellContext shellContext)
        {
            ShellContext = shellContext;
            tabs = new global::Android.Widget.LinearLayout(shellContext.AndroidContext);
        }

        protected IShellContext ShellContext { get; }

        public AView View => tabs;

        public ShellItem ShellItem
        {
            get => shellItem;
            set
            {
                if (shellItem != null)
                    ((IShellItemController)shellItem).ItemsCollectionChanged -= OnItemsChanged;
                shellItem = value;
                if (shellItem != null)
                    ((IShellItemController)shellItem).ItemsCollectionChanged += OnItemsChanged;
                BuildTabs();
            }
        }

        void OnItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => BuildTabs();

        void BuildTabs()
        {
            while (tabs.ChildCount > 0)
                tabs.RemoveView(tabs.GetChildAt(0));
            if (shellItem == null)
                return;
            foreach (var section in ((IShellItemController)shellItem).GetItems().ToList())
            {
                var tab = new global::Android.Widget.Button(tabs.Context) { Text = section.Title };
                tab.Click += (s, e) => OnItemSelected(section);
                tabs.AddView(tab);
            }
        }

        /// <summary>A tab tapped: the current one is reselected, another becomes current.</summary>
        protected virtual bool OnItemSelected(ShellSection section)
        {
            if (section == shellItem.CurrentItem)
            {
                OnTabReselected(section);
                return true;
            }
            return ((IShellItemController)shellItem).ProposeSection(section, true);
        }

        protected virtual void OnTabReselected(ShellSection shellSection)
        {
        }

        public override void Dispose() => ShellItem = null;
    }
}
