/*
 * Builds in code a 36-unit-high filter chip: an outer frame holds a rounded inner frame with a
 * centred label bound to the item's Text. Normal and Selected visual states recolour the inner
 * frame's background and border, and Selected also sets the outer frame's background. Each colour
 * is a light/dark theme binding made from two resource keys, which are looked up first in the
 * page's resources and then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : BasePage
    {
        private object LoadFilterTemplate()
        {
            // The name scope lets setters point at the inner frame by the name "frameBg" rather
            // than by reference.
            NameScope nameScope = new NameScope();

            var frameBg = new Frame
            {
                CornerRadius = 18,
                VerticalOptions = LayoutOptions.Fill,
                StyleId = "frameBg"
            };

            var ttvFilterText = new Label
            {
                Style = (Style)FindResource("Small"),
                Margin = new Thickness(8, 0, 8, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Regular"
            };
            // Binds to the binding context's Text property, so the chip shows whatever item it is
            // attached to.
            ttvFilterText.SetBinding(Label.TextProperty, new Binding("Text"));

            frameBg.Content = ttvFilterText;

            var container = new Frame
            {
                HeightRequest = 36,
                CornerRadius = 0,
                IsClippedToBounds = true
            };
            container.SetBinding(VisualElement.BackgroundColorProperty, ThemeBinding("LightPrimaryColor", "DarkPrimaryColor"));

            // Attaching the scope to the container and registering the inner frame here lets the
            // setters' TargetName "frameBg" resolve when a state is applied.
            NameScope.SetNameScope(container, nameScope);
            ((INameScope)nameScope).RegisterName("frameBg", frameBg);

            var commonStates = new VisualStateGroup { Name = "CommonStates" };

            var normal = new VisualState { Name = "Normal" };
            normal.Setters.Add(new Setter
            {
                TargetName = "frameBg",
                Property = VisualElement.BackgroundColorProperty,
                Value = ThemeBinding("LightBackgroundShape", "DarkBackgroundShape")
            });
            normal.Setters.Add(new Setter
            {
                TargetName = "frameBg",
                Property = Frame.BorderColorProperty,
                Value = Color.Transparent
            });
            commonStates.States.Add(normal);

            var selected = new VisualState { Name = "Selected" };
            // With no TargetName, this setter applies to the container itself, not to the inner
            // frame.
            selected.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = ThemeBinding("LightPrimaryColor", "DarkPrimaryColor")
            });
            selected.Setters.Add(new Setter
            {
                TargetName = "frameBg",
                Property = VisualElement.BackgroundColorProperty,
                Value = ThemeBinding("LightBackgroundShape", "DarkBackgroundShape")
            });
            selected.Setters.Add(new Setter
            {
                TargetName = "frameBg",
                Property = Frame.BorderColorProperty,
                Value = ThemeBinding("LightTextColor", "DarkTextColor")
            });
            commonStates.States.Add(selected);

            // The state names must match the names passed to the visual state manager, or no
            // setters run.
            VisualStateManager.GetVisualStateGroups(container).Add(commonStates);

            container.Content = frameBg;
            return container;
        }

        /// <summary>
        /// Wraps the two looked-up values in an AppThemeBindingExtension, so the colour follows the
        /// current light or dark theme.
        /// </summary>
        private BindingBase ThemeBinding(string lightKey, string darkKey)
        {
            var extension = new AppThemeBindingExtension
            {
                Light = FindResource(lightKey),
                Dark = FindResource(darkKey)
            };
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
        }

        /// <summary>
        /// For example, "Small" is returned from the page's own Resources if defined there, else
        /// from Application.Current.Resources, else null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
