/*
 * Builds the visual tree for one filter option in code: a grid holding two stacked pill-shaped
 * frames and a centered label bound to the item's Text. A CommonStates visual state group recolors
 * the grid, frameBg and the label between Normal and Selected. Every color comes from ThemeColor,
 * which pairs a light and a dark application resource key into an app-theme binding, so the colors
 * follow the current theme. FindResource reads those keys, and any other resource, from
 * Application.Current and yields null when a key is absent.
 */
namespace SysaVo.Views.Realtor {
    
    
    public partial class ServiceFilterCalendarPage : global::SysaVo.Views.BasePage {
        
        private sealed partial class FilterOptionTemplate {
            
            /// <summary>
            /// Each call creates and returns a new, independent tree. No elements are shared
            /// between calls.
            /// </summary>
            internal object LoadDataTemplate() {
                Xamarin.Forms.Grid root = new Xamarin.Forms.Grid();
                Xamarin.Forms.Frame backgroundFrame = new Xamarin.Forms.Frame();
                Xamarin.Forms.Frame frameBg = new Xamarin.Forms.Frame();
                Xamarin.Forms.Label lblAtendimento = new Xamarin.Forms.Label();

                // Setters that carry a TargetName find their target through root's name scope.
                // Without these registrations the frameBg and lblAtendimento setters would have
                // nothing to apply to. StyleId is filled in only when it is still unset.
                Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(root, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("frameBg", frameBg);
                if (frameBg.StyleId == null) frameBg.StyleId = "frameBg";
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("lblAtendimento", lblAtendimento);
                if (lblAtendimento.StyleId == null) lblAtendimento.StyleId = "lblAtendimento";

                // There is one auto-height row and every child goes into row 0, so the children
                // overlap. Later children draw over earlier ones, which puts the label on top.
                root.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = Xamarin.Forms.GridLength.Auto });
                root.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
                root.HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill;

                Xamarin.Forms.VisualStateGroup commonStates = new Xamarin.Forms.VisualStateGroup { Name = "CommonStates" };

                Xamarin.Forms.VisualState normal = new Xamarin.Forms.VisualState { Name = "Normal" };
                // A setter without a TargetName applies to the element that owns the group, which
                // here is root.
                normal.Setters.Add(new Xamarin.Forms.Setter {
                    Property = Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = ThemeColor("LightPrimaryColor", "DarkPrimaryColor")
                });
                normal.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "frameBg",
                    Property = Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = ThemeColor("LightPrimaryColor", "DarkPrimaryColor")
                });
                normal.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "frameBg",
                    Property = Xamarin.Forms.Frame.BorderColorProperty,
                    Value = ThemeColor("LightTextColor", "DarkTextColor")
                });
                normal.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "lblAtendimento",
                    Property = Xamarin.Forms.Label.TextColorProperty,
                    Value = ThemeColor("LightTextColor", "DarkTextColor")
                });
                commonStates.States.Add(normal);

                // Selected matches Normal for root's background and frameBg's border. It switches
                // frameBg's background from the primary color to the text color and the label to
                // the inverter text color, so the text stays readable on the filled pill.
                Xamarin.Forms.VisualState selected = new Xamarin.Forms.VisualState { Name = "Selected" };
                selected.Setters.Add(new Xamarin.Forms.Setter {
                    Property = Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = ThemeColor("LightPrimaryColor", "DarkPrimaryColor")
                });
                selected.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "frameBg",
                    Property = Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = ThemeColor("LightTextColor", "DarkTextColor")
                });
                selected.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "frameBg",
                    Property = Xamarin.Forms.Frame.BorderColorProperty,
                    Value = ThemeColor("LightTextColor", "DarkTextColor")
                });
                selected.Setters.Add(new Xamarin.Forms.Setter {
                    TargetName = "lblAtendimento",
                    Property = Xamarin.Forms.Label.TextColorProperty,
                    Value = ThemeColor("LightTextColorInverter", "DarkTextColorInverter")
                });
                commonStates.States.Add(selected);

                // The group is attached to root, so its TargetName lookups resolve in the name
                // scope set on root above.
                Xamarin.Forms.VisualStateManager.GetVisualStateGroups(root).Add(commonStates);

                Xamarin.Forms.Grid.SetRow(backgroundFrame, 0);
                backgroundFrame.HeightRequest = 36d;
                // A corner radius of 18, half the 36 height, rounds each end into a full
                // semicircle.
                backgroundFrame.CornerRadius = 18f;
                backgroundFrame.VerticalOptions = Xamarin.Forms.LayoutOptions.Fill;
                // WidthRequest follows the label's actual Width, so the pill grows or shrinks with
                // the text length.
                backgroundFrame.SetBinding(Xamarin.Forms.VisualElement.WidthRequestProperty, new Xamarin.Forms.Binding("Width", source: lblAtendimento));
                root.Children.Add(backgroundFrame);

                Xamarin.Forms.Grid.SetRow(frameBg, 0);
                frameBg.HeightRequest = 36d;
                frameBg.CornerRadius = 18f;
                frameBg.VerticalOptions = Xamarin.Forms.LayoutOptions.Fill;
                // This frame has the same size and binding but is added after backgroundFrame, so
                // it draws over it. It is the frame the state setters recolor.
                frameBg.SetBinding(Xamarin.Forms.VisualElement.WidthRequestProperty, new Xamarin.Forms.Binding("Width", source: lblAtendimento));
                root.Children.Add(frameBg);

                Xamarin.Forms.Grid.SetRow(lblAtendimento, 0);
                // A source-less binding resolves against the BindingContext, so the data item must
                // expose Text.
                lblAtendimento.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("Text"));
                // If the "Small" resource is missing, FindResource returns null and the label gets
                // no style.
                lblAtendimento.Style = (Xamarin.Forms.Style)FindResource("Small");
                lblAtendimento.Margin = new Xamarin.Forms.Thickness(8d, 0d, 8d, 0d);
                lblAtendimento.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
                lblAtendimento.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
                lblAtendimento.FontFamily = "WorkSans-Regular";
                root.Children.Add(lblAtendimento);

                return root;
            }

            private static Xamarin.Forms.BindingBase ThemeColor(string lightKey, string darkKey) {
                Xamarin.Forms.Xaml.AppThemeBindingExtension extension = new Xamarin.Forms.Xaml.AppThemeBindingExtension {
                    Light = FindResource(lightKey),
                    Dark = FindResource(darkKey)
                };
                // ProvideValue is called with a null service provider and returns the binding that
                // the setters use as their Value.
                return ((Xamarin.Forms.Xaml.IMarkupExtension<Xamarin.Forms.BindingBase>)extension).ProvideValue(null);
            }

            private static object FindResource(string key) {
                object value = null;
                // value stays null when no application exists or the key is not found, and that
                // null is returned.
                Xamarin.Forms.Application.Current?.Resources.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
