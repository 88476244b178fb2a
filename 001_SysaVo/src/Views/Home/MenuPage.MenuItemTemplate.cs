/*
 * Builds the visual tree for one menu row in code. The row is a 56-unit grid. It holds a content
 * grid with a bound icon, a bound text label and a fixed arrow image, plus a separator line at the
 * bottom. A "CommonStates" visual state group keeps the row background transparent in Normal and
 * Pressed, switches it to a theme-dependent color when Selected, and colors the line by its
 * registered name in Normal. ThemeBinding turns a pair of application resource keys into a
 * light/dark binding, using FindResource to look up each key.
 */
#nullable disable
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace SysaVo.Views.Home
{
    public partial class MenuPage : BasePage
    {
        private sealed partial class MenuItemTemplate
        {
            /// <summary>
            /// Each call returns a new grid with its own name scope, so every row resolves "Line"
            /// to its own separator rather than to another row's.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid();
                NameScope scope = new NameScope();
                // The scope must be attached before the state group is added, because setter1
                // finds its target through TargetName "Line" in this scope.
                NameScope.SetNameScope(grid, scope);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.HeightRequest = 56;

                Setter setter = new Setter();
                setter.Property = VisualElement.BackgroundColorProperty;
                setter.Value = Color.Transparent;
                Setter setter1 = new Setter();
                setter1.TargetName = "Line";
                setter1.Property = VisualElement.BackgroundColorProperty;
                // The value is a binding rather than a color, so the separator color follows the
                // app theme after the row is created.
                setter1.Value = ThemeBinding(setter1, "LightBorder", "DarkBorder");
                VisualState visualState = new VisualState();
                visualState.Name = "Normal";
                visualState.Setters.Add(setter);
                visualState.Setters.Add(setter1);

                Setter setter2 = new Setter();
                setter2.Property = VisualElement.BackgroundColorProperty;
                setter2.Value = ThemeBinding(setter2, "LightBackgroundShape", "DarkBackgroundShape");
                VisualState visualState1 = new VisualState();
                visualState1.Name = "Selected";
                visualState1.Setters.Add(setter2);

                Setter setter3 = new Setter();
                setter3.Property = VisualElement.BackgroundColorProperty;
                setter3.Value = Color.Transparent;
                VisualState visualState2 = new VisualState();
                visualState2.Name = "Pressed";
                visualState2.Setters.Add(setter3);

                VisualStateGroup visualStateGroup = new VisualStateGroup();
                visualStateGroup.Name = "CommonStates";
                visualStateGroup.States.Add(visualState);
                visualStateGroup.States.Add(visualState1);
                visualStateGroup.States.Add(visualState2);

                Grid content = new Grid();
                // Spanning two rows lets the content cover the whole row height while the line
                // sits at the bottom of row 1.
                Grid.SetRowSpan(content, 2);
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                content.VerticalOptions = LayoutOptions.FillAndExpand;

                Image icon = new Image();
                Grid.SetColumn(icon, 0);
                // OneTime reads Icon once when the binding context is set, so later changes to
                // Icon do not update the image; Text uses the default mode instead.
                icon.SetBinding(Image.SourceProperty, new Binding("Icon", BindingMode.OneTime));
                content.Children.Add(icon);

                Label label = new Label();
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, new Binding("Text"));
                label.FontFamily = "WorkSans-Regular";
                label.Margin = new Thickness(16, 0, 0, 0);
                label.VerticalOptions = LayoutOptions.Center;
                content.Children.Add(label);

                Image arrow = new Image();
                Grid.SetColumn(arrow, 2);
                // The string converts implicitly to a file image source.
                arrow.Source = "arrowdetails.png";
                arrow.VerticalOptions = LayoutOptions.Center;
                content.Children.Add(arrow);

                grid.Children.Add(content);

                Line line = new Line();
                ((INameScope)scope).RegisterName("Line", line);
                line.StyleId = "Line";
                Grid.SetRow(line, 1);
                line.VerticalOptions = LayoutOptions.End;
                // ShowLine lets each item hide its own separator.
                line.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLine"));
                grid.Children.Add(line);
                // Added once "Line" is registered, since the Normal state is applied at once.
                VisualStateManager.GetVisualStateGroups(grid).Add(visualStateGroup);

                return grid;
            }

            private static BindingBase ThemeBinding(Setter target, string lightKey, string darkKey)
            {
                // A missing key yields null for that theme, so the setter then gets no color for
                // it.
                AppThemeBindingExtension extension = new AppThemeBindingExtension
                {
                    Light = FindResource(lightKey),
                    Dark = FindResource(darkKey)
                };
                // ProvideValue needs the target object and property, so the provider names the
                // given Setter and its Value property.
                XamlServiceProvider serviceProvider = new XamlServiceProvider();
                serviceProvider.Add(typeof(IProvideValueTarget),
                    new SimpleValueTargetProvider(new object[] { target }, typeof(Setter).GetProperty(nameof(Setter.Value)), null));
                return ((IMarkupExtension<BindingBase>)extension).ProvideValue(serviceProvider);
            }

            private static object FindResource(string key)
            {
                object value = null;
                // When Application.Current is null the lookup is skipped, and a missing key leaves
                // value null, so either case returns null.
                Application.Current?.Resources.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
