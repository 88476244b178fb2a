/*
 * Builds in code an item template for a selectable list, with item colors that follow the light or
 * dark app theme. Each item is a square-cornered outer frame holding a rounded inner frame, and
 * the inner frame holds a centered label bound to the item's Text. A visual state group switches
 * the inner frame between transparent in Normal and theme-colored background and border in
 * Selected. ThemeValue turns a light/dark pair of resource keys into an app-theme binding.
 * GetResource resolves each key from the page's resources first, then from the application's.
 */
using SysaVo.Helpers;
using SysaVo.Models;
using SysaVo.Services.Api;
using SysaVo.Services.Api.Interfaces;
using SysaVo.Views;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ViewModels = SysaVo.ViewModels;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDataPage : BasePage
    {
        public OrderDataPage()
        {
            InitializeComponent();
        }


        DataTemplate LoadDataTemplate()
        {
            DataTemplate dataTemplate;
            #region data template area

            // The factory runs each time the template builds an item, so every item gets its own
            // controls, name scope and resource lookups.
            dataTemplate = new DataTemplate(() =>
            {
                var label = new Label
                {
                    Style = (Style)GetResource("Small"),
                    Margin = new Thickness(8, 0, 8, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Regular"
                };
                label.SetBinding(Label.TextProperty, "Text");

                var frameBg = new Frame
                {
                    StyleId = "frameBg",
                    CornerRadius = 18,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = label
                };

                var button = new Frame()
                {
                    HeightRequest = 36,
                    CornerRadius = 0,
                    IsClippedToBounds = true,
                    Content = frameBg
                };
                // The outer frame shows the primary color behind the inner frame, which stays
                // transparent until the item is selected.
                button.SetBinding(VisualElement.BackgroundColorProperty, ThemeValue("LightPrimaryColor", "DarkPrimaryColor"));

                // Setters with a TargetName find their target through the name scope of the
                // element that holds the state group. Registering frameBg on the outer frame's own
                // scope lets them resolve without XAML. A fresh scope per item keeps the same name
                // from colliding across items.
                var nameScope = new NameScope();
                NameScope.SetNameScope(button, nameScope);
                ((INameScope)nameScope).RegisterName("frameBg", frameBg);

                // The group sits on the template's root because the states named Normal and
                // Selected are the ones a selectable items view sets on each item's root element.
                VisualStateManager.GetVisualStateGroups(button).Add(
                    new VisualStateGroup
                    {
                        Name = "CommonStates",
                        States =
                        {
                            new VisualState
                            {
                                Name = "Normal",
                                Setters = {
                                    new Setter
                                    {
                                        TargetName = "frameBg",
                                        Property = VisualElement.BackgroundColorProperty,
                                        Value = Color.Transparent
                                    },
                                    new Setter
                                    {
                                        TargetName = "frameBg",
                                        Property = Frame.BorderColorProperty,
                                        Value = Color.Transparent
                                    }
                                }
                            },
                            new VisualState
                            {
                                Name = "Selected",
                                Setters = {
                                    new Setter
                                    {
                                        // With no TargetName, this setter colors the outer frame
                                        // itself.
                                        Property = VisualElement.BackgroundColorProperty,
                                        Value = ThemeValue("LightPrimaryColor", "DarkPrimaryColor")
                                    },
                                    new Setter
                                    {
                                        TargetName = "frameBg",
                                        Property = VisualElement.BackgroundColorProperty,
                                        Value = ThemeValue("LightBackgroundShape", "DarkBackgroundShape")
                                    },
                                    new Setter()
                                    {
                                        TargetName = "frameBg",
                                        Property = Frame.BorderColorProperty,
                                        Value = ThemeValue("LightTextColor", "DarkTextColor")
                                    }
                                }
                            }
                        }
                    });

                return button;
            });

            #endregion

            return dataTemplate;
        }

        /// <summary>
        /// Both resources are read when this is called; the binding then yields the Light or Dark
        /// value for the current app theme.
        /// </summary>
        BindingBase ThemeValue(string lightKey, string darkKey)
        {
            var themeBinding = new AppThemeBindingExtension
            {
                Light = GetResource(lightKey),
                Dark = GetResource(darkKey)
            };
            // No service provider is passed, so the binding is built from the Light and Dark
            // values alone.
            return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(null);
        }

        object GetResource(string key)
        {
            // A key in the page's own resources takes precedence over the same key at application
            // level; a key found in neither goes to the application dictionary's indexer, which
            // throws for a missing key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
