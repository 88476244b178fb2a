/*
 * Builds the item template for a selectable list entry: an outer square frame holding a rounded
 * inner frame named frameBg, which holds a label bound to Text. Normal and Selected visual states
 * restyle both frames, and every color comes from a light/dark theme binding. Resource keys are
 * looked up on the page first and then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Filter;

public partial class FilterPage : BasePage
{
    /// <summary>
    /// Expression-bodied, so every read of this property builds a new DataTemplate, and the lambda
    /// runs once for each item it inflates.
    /// </summary>
    DataTemplate ReconFrameTemplate => new DataTemplate(() =>
    {
        var label = new Label
        {
            Style = LookupResource("Small") as Style,
            Margin = new Thickness(8, 0, 8, 0),
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Regular"
        };
        // Each bound item must expose a Text property for the label to show anything.
        label.SetBinding(Label.TextProperty, "Text");

        var frameBg = new Frame
        {
            StyleId = "frameBg",
            CornerRadius = 18,
            VerticalOptions = LayoutOptions.Fill,
            Content = label
        };

        var frame = new Frame
        {
            HeightRequest = 36,
            CornerRadius = 0,
            IsClippedToBounds = true,
            Content = frameBg
        };
        frame.SetBinding(VisualElement.BackgroundColorProperty, ThemeResourceBinding("LightPrimaryColor", "DarkPrimaryColor"));

        // The name scope on the outer frame lets the setters below find the inner frame by
        // TargetName "frameBg".
        var nameScope = new NameScope();
        NameScope.SetNameScope(frame, nameScope);
        ((INameScope)nameScope).RegisterName("frameBg", frameBg);

        var normal = new VisualState { Name = "Normal" };
        normal.Setters.Add(new Setter
        {
            TargetName = "frameBg",
            Property = VisualElement.BackgroundColorProperty,
            Value = ThemeResourceBinding("LightBackgroundShape", "DarkBackgroundShape")
        });
        normal.Setters.Add(new Setter
        {
            TargetName = "frameBg",
            Property = Frame.BorderColorProperty,
            Value = Color.Transparent
        });

        // Only the inner border visibly changes from Normal, since the inner background repeats
        // Normal's value; the setter without TargetName restyles the outer frame.
        var selected = new VisualState { Name = "Selected" };
        selected.Setters.Add(new Setter
        {
            Property = VisualElement.BackgroundColorProperty,
            Value = ThemeResourceBinding("LightPrimaryColor", "DarkPrimaryColor")
        });
        selected.Setters.Add(new Setter
        {
            TargetName = "frameBg",
            Property = VisualElement.BackgroundColorProperty,
            Value = ThemeResourceBinding("LightBackgroundShape", "DarkBackgroundShape")
        });
        selected.Setters.Add(new Setter
        {
            TargetName = "frameBg",
            Property = Frame.BorderColorProperty,
            Value = ThemeResourceBinding("LightTextColor", "DarkTextColor")
        });

        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(normal);
        commonStates.States.Add(selected);
        VisualStateManager.GetVisualStateGroups(frame).Add(commonStates);

        return frame;
    });

    /// <summary>
    /// When the page lacks the key, the application dictionary is indexed directly, which throws if
    /// the key is missing there too.
    /// </summary>
    object LookupResource(string key) =>
        Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

    /// <summary>
    /// The resulting binding yields the light or dark value to match the current app theme.
    /// </summary>
    BindingBase ThemeResourceBinding(string lightKey, string darkKey) =>
        ((IMarkupExtension<BindingBase>)new AppThemeBindingExtension
        {
            Light = LookupResource(lightKey),
            Dark = LookupResource(darkKey)
        }).ProvideValue(null);
}
