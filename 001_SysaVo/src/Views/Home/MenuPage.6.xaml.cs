/*
 * Builds in code the row template for the menu list. Each row is a 56-unit grid holding an icon, a
 * bound text label and an arrow, with a bottom line whose visibility follows ShowLine. The
 * "Normal" and "Selected" visual states switch the row background and the line colour. Those
 * colours come from light/dark resources, looked up first in the page and then in the application.
 * ThemeValue wraps them in an AppThemeBinding through a small service provider that names the
 * Setter's Value property as the target.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home 
{
    public partial class MenuPage : BasePage
    {
        /// <summary>
        /// Load data template
        /// </summary>
        private object LoadDataTemplate()
        {
            // This setter finds the line by the name "Line1", so it depends on that name being
            // registered in the container's name scope further down.
            var line1Setter = new Setter
            {
                TargetName = "Line1",
                Property = VisualElement.BackgroundColorProperty,
            };
            // Value is assigned after construction because ThemeValue needs the finished setter to
            // serve as the binding's target.
            line1Setter.Value = ThemeValue(line1Setter, "LightBorder", "DarkBorder");

            var selectedSetter = new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
            };
            selectedSetter.Value = ThemeValue(selectedSetter, "LightBackgroundShape", "DarkBackgroundShape");

            var icon = new Image();
            Grid.SetColumn(icon, 0);
            // OneTime reads Icon only once, when the row is bound, so later changes to Icon don't
            // update the image.
            icon.SetBinding(Image.SourceProperty, "Icon", BindingMode.OneTime);

            var text = new Label()
            {
                FontFamily="WorkSans-Regular",
                Margin=new Thickness(16,0,0,0),
                VerticalOptions=LayoutOptions.Center,
            };
            Grid.SetColumn(text, 1);
            text.SetBinding(Label.TextProperty, "Text");

            var arrow = new Image()
            {
                Source="arrowdetails.png",
                VerticalOptions=LayoutOptions.Center
            };
            Grid.SetColumn(arrow, 2);

            // Three columns: the icon and arrow size to their content, and the label takes the
            // remaining width.
            var content = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    icon,
                    text,
                    arrow
                }
            };
            // Spanning rows 0 and 1 lets the line in row 1 overlap the bottom of the content
            // instead of sitting below it.
            Grid.SetRowSpan(content, 2);

            var line1 = new Line
            {
                VerticalOptions=LayoutOptions.End,
                StyleId = "Line1",
            };
            Grid.SetRow(line1, 1);
            line1.SetBinding(VisualElement.IsVisibleProperty, "ShowLine");

            var container = new Grid
            {
                HeightRequest = 56,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                },
                Children =
                {
                    content,
                    line1,
                },
            };

            // Without this scope, the "Normal" state's line1Setter would have no element to
            // resolve "Line1" against.
            var nameScope = new NameScope();
            NameScope.SetNameScope(container, nameScope);
            ((INameScope)nameScope).RegisterName("Line1", line1);

            VisualStateManager.GetVisualStateGroups(container).Add(
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            // Normal clears the row background and colours the line. Selected sets
                            // only the row background.
                            Name = "Normal",
                            Setters =
                            {
                                new Setter 
                                {                                         
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = Color.Transparent
                                },
                                line1Setter,
                            },
                        },
                        new VisualState
                        {
                            Name = "Selected",
                            Setters =
                            {
                                selectedSetter,
                            },
                        },
                    },
                });

            return container;
        }

        /// <summary>
        /// Returns a theme-dependent binding for the setter's Value, built from the two resource
        /// keys.
        /// </summary>
        private BindingBase ThemeValue(Setter setter, string lightKey, string darkKey)
        {
            var themeBinding = new AppThemeBindingExtension
            {
                Light = FindThemeResource(lightKey),
                Dark = FindThemeResource(darkKey),
            };
            // The extension is driven by hand, so it needs a service provider that can report
            // which object and property it is filling.
            return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new SetterValueTarget(setter));
        }

        private object FindThemeResource(string key)
        {
            // The page's own resources win over the application's. A key missing from both yields
            // null for that theme.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A minimal provider that answers only the IProvideValueTarget request, pointing at one
        /// Setter.
        /// </summary>
        private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
        {
            public SetterValueTarget(Setter setter)
            {
                TargetObject = setter;
            }

            public object TargetObject { get; }

            /// <summary>
            /// Reports the reflected Setter.Value property as the property being set.
            /// </summary>
            public object TargetProperty => typeof(Setter).GetProperty(nameof(Setter.Value));

            public object GetService(Type serviceType)
            {
                // Any other service type gets null.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
