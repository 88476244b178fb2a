/*
 * Builds, in code, a chip-style item template for the filter page. An outer square frame takes a
 * theme-dependent background and holds a rounded inner frame with a label bound to the item's
 * Text. The inner frame is registered as "frameBg" in a name scope, so the visual state setters
 * can reach it by name. The Normal and Selected states change the inner frame's border and the
 * outer frame's color. ThemeColor turns a pair of resource keys into an AppThemeBinding by calling
 * the markup extension directly, and ValueTargetProvider supplies the target property that call
 * asks for.
 */
namespace SysaVo.Views.Filter
{
    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    using Essentials = Xamarin.Essentials;

    public partial class FilterPage : BasePage
    {
        /// <summary>
        /// Builds a new view tree on each call, so every chip gets its own frames, name scope and
        /// state group.
        /// </summary>
        private object LoadDataTemplate()
        {
            var container = new Frame
            {
                HeightRequest = 36,
                CornerRadius = 0,
                IsClippedToBounds = true
            };
            // The outer background uses the same primary color pair as the Selected state, so only
            // the rounded inner frame reads as the chip.
            container.SetBinding(VisualElement.BackgroundColorProperty, ThemeColor(VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));

            var frameBg = new Frame
            {
                StyleId = "frameBg",
                CornerRadius = 18,
                VerticalOptions = LayoutOptions.Fill,
                Content = new Label
                {
                    Style = (Style)Application.Current.Resources["Small"],
                    Margin = new Thickness(8,0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily= "WorkSans-Regular"
                }
            };
            // The path is relative to each item's BindingContext, so the label shows that item's
            // Text property.
            frameBg.Content.SetBinding(Label.TextProperty, new Binding("Text"));

            // The setters that name "frameBg" as their TargetName are resolved through this scope
            // on the container; without this registration they would not find the inner frame.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(container, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("frameBg", frameBg);

            VisualStateManager.GetVisualStateGroups(container).Add(
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            // Normal gives the inner frame a transparent border. Selected keeps
                            // the same inner background, adds a border in the text color and
                            // repaints the container through its untargeted setter.
                            Name = "Normal",
                            Setters =
                            {
                                new Setter { TargetName = "frameBg", Property = Frame.BackgroundColorProperty , Value = ThemeColor(Frame.BackgroundColorProperty, "LightBackgroundShape", "DarkBackgroundShape")},
                                new Setter { TargetName = "frameBg", Property = Frame.BorderColorProperty , Value = Color.Transparent},
                            }
                        },
                        new VisualState
                        {
                            Name = "Selected",
                            Setters = {
                                new Setter { Property = Frame.BackgroundColorProperty , Value = ThemeColor(Frame.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor")},
                                new Setter { TargetName = "frameBg", Property = Frame.BackgroundColorProperty , Value = ThemeColor(Frame.BackgroundColorProperty, "LightBackgroundShape", "DarkBackgroundShape")},
                                new Setter { TargetName = "frameBg", Property = Frame.BorderColorProperty , Value = ThemeColor(Frame.BorderColorProperty, "LightTextColor", "DarkTextColor")},
                            }
                        }
                    }
                });

            container.Content = frameBg;
            return container;
        }

        /// <summary>
        /// Both keys are read from the application resources at the moment of the call, and the two
        /// values go into the binding's Light and Dark slots.
        /// </summary>
        private static BindingBase ThemeColor(BindableProperty property, string lightKey, string darkKey)
        {
            var extension = new AppThemeBindingExtension
            {
                Light = Application.Current.Resources[lightKey],
                Dark = Application.Current.Resources[darkKey]
            };
            // The extension asks the provider for IProvideValueTarget to learn which property it
            // targets; it gets the property passed in here and a null target object.
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new ValueTargetProvider(property));
        }

        private sealed class ValueTargetProvider : IServiceProvider, IProvideValueTarget
        {
            public ValueTargetProvider(object targetProperty)
            {
                TargetProperty = targetProperty;
            }

            public object TargetObject => null;

            public object TargetProperty { get; }

            public object GetService(Type serviceType)
            {
                // Only IProvideValueTarget is served; any other service type gets null.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
