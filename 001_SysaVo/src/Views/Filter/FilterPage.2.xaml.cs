/*
 * Builds the visual tree for one chip item in code. An outer Frame 36 units high, coloured by the
 * app theme, holds a rounded inner Frame registered as "frameBg", and that inner frame holds a
 * centred label bound to Text. A VisualStateGroup on the outer frame changes colours between
 * Normal and Selected, and its setters reach the inner frame by that registered name. Every colour
 * is an application resource looked up by key and wrapped in a light/dark theme binding.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Filter {
	public partial class FilterPage : global::SysaVo.Views.BasePage {
		private sealed partial class ChipTemplate {
			internal object LoadDataTemplate() {
				var container = new Frame();
				var nameScope = new NameScope();
				// The setters below find their target through the TargetName "frameBg", which
				// resolves against this name scope, so the inner frame must be registered in it.
				NameScope.SetNameScope(container, nameScope);
				var frameBg = new Frame();
				((INameScope)nameScope).RegisterName("frameBg", frameBg);
				if (frameBg.StyleId == null)
					frameBg.StyleId = "frameBg";

				container.HeightRequest = 36d;
				container.SetBinding(VisualElement.BackgroundColorProperty,
					ThemeBinding(container, VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
				container.CornerRadius = 0f;
				container.IsClippedToBounds = true;

				var commonStates = new VisualStateGroup { Name = "CommonStates" };

				var normal = new VisualState { Name = "Normal" };
				var normalBackground = new Setter {
					TargetName = "frameBg",
					Property = VisualElement.BackgroundColorProperty
				};
				// In the Normal state the inner frame takes the themed shape colour and a
				// transparent border, so no outline shows.
				normalBackground.Value = ThemeBinding(normalBackground, normalBackground.Property, "LightBackgroundShape", "DarkBackgroundShape");
				normal.Setters.Add(normalBackground);
				normal.Setters.Add(new Setter {
					TargetName = "frameBg",
					Property = Frame.BorderColorProperty,
					Value = Color.Transparent
				});
				commonStates.States.Add(normal);

				var selected = new VisualState { Name = "Selected" };
				// This setter has no TargetName, so it changes the outer container rather than
				// "frameBg".
				var selectedContainerBackground = new Setter {
					Property = VisualElement.BackgroundColorProperty
				};
				selectedContainerBackground.Value = ThemeBinding(selectedContainerBackground, selectedContainerBackground.Property, "LightPrimaryColor", "DarkPrimaryColor");
				selected.Setters.Add(selectedContainerBackground);
				var selectedBackground = new Setter {
					TargetName = "frameBg",
					Property = VisualElement.BackgroundColorProperty
				};
				selectedBackground.Value = ThemeBinding(selectedBackground, selectedBackground.Property, "LightBackgroundShape", "DarkBackgroundShape");
				selected.Setters.Add(selectedBackground);
				var selectedBorder = new Setter {
					TargetName = "frameBg",
					Property = Frame.BorderColorProperty
				};
				// Only the Selected state gives the inner frame a visible border, drawn in the
				// theme's text colour.
				selectedBorder.Value = ThemeBinding(selectedBorder, selectedBorder.Property, "LightTextColor", "DarkTextColor");
				selected.Setters.Add(selectedBorder);
				commonStates.States.Add(selected);

				// The group is attached to the outer container, so the state names must be applied
				// to the container, not the inner frame.
				VisualStateManager.GetVisualStateGroups(container).Add(commonStates);

				// The radius of 18 is half of the 36 height requested for the container.
				frameBg.CornerRadius = 18f;
				frameBg.VerticalOptions = LayoutOptions.Fill;

				var label = new Label();
				label.SetBinding(Label.TextProperty, "Text");
				label.Style = LookupResource("Small") as Style;
				label.Margin = new Thickness(8, 0, 8, 0);
				label.VerticalOptions = LayoutOptions.Center;
				label.HorizontalOptions = LayoutOptions.Center;
				label.FontFamily = "WorkSans-Regular";

				frameBg.Content = label;
				container.Content = frameBg;
				return container;
			}

			private static object LookupResource(string key) {
				// Returns null when no Application exists or the key is absent, so a missing
				// resource leaves that theme colour null.
				return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
			}

			private static BindingBase ThemeBinding(object target, BindableProperty property, string lightKey, string darkKey) {
				var extension = new AppThemeBindingExtension {
					Light = LookupResource(lightKey),
					Dark = LookupResource(darkKey)
				};
				// ProvideValue learns the target object and property through the
				// IProvideValueTarget service supplied by ValueTarget.
				return extension.ProvideValue(new ValueTarget(target, property));
			}

			private sealed class ValueTarget : IServiceProvider, IProvideValueTarget {
				public ValueTarget(object targetObject, object targetProperty) {
					TargetObject = targetObject;
					TargetProperty = targetProperty;
				}

				public object TargetObject { get; }

				public object TargetProperty { get; }

				public object GetService(Type serviceType) {
					// Only IProvideValueTarget is answered, and every other service request
					// returns null.
					return serviceType == typeof(IProvideValueTarget) ? this : null;
				}
			}
		}
	}
}
