/*
 * Shows a realtor order's data with the Shell tab bar hidden. The page is built either bare or
 * bound to a view model created from a source page and an order number. It also provides a
 * code-built template for selectable items: a rounded inner frame inside a square outer frame,
 * with visual states that recolor both when an item is selected. Resources are looked up on the
 * page first and then on the application, and some are chosen by the current theme.
 */
using SysaVo.Helpers;
using SysaVo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDataPage : BasePage
    {
        public OrderDataPage()
        {
            InitializeComponent();
            viewControllerColor = OBROTRAColors.Realtor_Orders;
            Shell.SetTabBarIsVisible(this, false);

        }
        public OrderDataPage(Page source, int orderNo) : base(source)
        {
            viewControllerColor = OBROTRAColors.Realtor_Orders;
            // The view model is assigned to BindingContext before InitializeComponent, so bindings
            // created from the compiled XAML see it from the start.
            viewModel = new OrderDataViewModel(source, orderNo);
            BindingContext = viewModel;
            InitializeComponent();
            Shell.SetTabBarIsVisible(this, false);
        }

        private DataTemplate CreateSelectableItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Style = (Style)GetTemplateResource("Small"),
                    Margin = new Thickness(8, 0, 8, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Regular"
                };
                // Each item's label binds to a Text property on the item object.
                label.SetBinding(Label.TextProperty, "Text");

                var frameBg = new Frame
                {
                    StyleId = "frameBg",
                    CornerRadius = 18,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = label
                };

                var root = new Frame
                {
                    HeightRequest = 36,
                    CornerRadius = 0,
                    IsClippedToBounds = true,
                    Content = frameBg
                };
                // Unlike the selected-state colors, this background follows later theme changes,
                // because it is registered for both themes.
                root.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    (Color)GetTemplateResource("LightPrimaryColor"),
                    (Color)GetTemplateResource("DarkPrimaryColor"));

                // Setters that use TargetName "frameBg" look the name up in the root's name scope.
                // The inner frame must be registered here, or those setters have nothing to apply
                // to.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                ((INameScope)nameScope).RegisterName("frameBg", frameBg);

                var commonStates = new VisualStateGroup { Name = "CommonStates" };

                var normal = new VisualState { Name = "Normal" };
                // In the Normal state the inner frame is transparent, so the root's primary color
                // shows through.
                normal.Setters.Add(new Setter { TargetName = "frameBg", Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
                normal.Setters.Add(new Setter { TargetName = "frameBg", Property = Frame.BorderColorProperty, Value = Color.Transparent });
                commonStates.States.Add(normal);

                var selected = new VisualState { Name = "Selected" };
                // This setter has no TargetName, so it applies to the root frame itself.
                // ThemeColor reads the theme when an item is created, so these colors stay fixed
                // for that item.
                selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeColor("LightPrimaryColor", "DarkPrimaryColor") });
                selected.Setters.Add(new Setter { TargetName = "frameBg", Property = VisualElement.BackgroundColorProperty, Value = ThemeColor("LightBackgroundShape", "DarkBackgroundShape") });
                selected.Setters.Add(new Setter { TargetName = "frameBg", Property = Frame.BorderColorProperty, Value = ThemeColor("LightTextColor", "DarkTextColor") });
                commonStates.States.Add(selected);

                VisualStateManager.GetVisualStateGroups(root).Add(commonStates);

                return root;
            });
        }

        private object ThemeColor(string lightKey, string darkKey)
        {
            // Any theme other than Dark, including Unspecified, uses the light key.
            return Application.Current.RequestedTheme == OSAppTheme.Dark
                ? GetTemplateResource(darkKey)
                : GetTemplateResource(lightKey);
        }

        private object GetTemplateResource(string key)
        {
            // A page-level resource with the same key takes precedence over the application-wide
            // one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

    }
}
