/*
 * Builds, in code, the template for one selectable option pill: a 160-wide grid holding two
 * stacked rounded frames and a centred label bound to the item's Text. A name scope registers the
 * top frame and the label, so that visual-state setters can reach them by name. The Normal and
 * Selected states swap the top frame's fill and the label colour. Every colour is an
 * AppThemeBinding built against a small value-target provider, so it follows the light or dark app
 * theme.
 */
using SysaVo.Controls;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Services.Network;
using SysaVo.Services.Network.Responses;
using SysaVo.Services.StorageApp;
using SysaVo.Styles;
using SysaVo.Views;
using SysaVo.Views.BookingPage.Booking;
using SysaVo.Views.ModalPage;
using Newtonsoft.Json;
using System;
using System.Drawing;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceFilterCalendarPage : BasePage
    {
        private sealed class OptionTemplate
        {
            internal object LoadDataTemplate()
            {
                // A single Auto row with every child placed in row 0 makes the frames and label
                // overlap instead of stacking vertically.
                var grid = new Grid { WidthRequest = 160 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var frame = new Frame { HeightRequest = 36, CornerRadius = 18 };
                Grid.SetRow(frame, 0);

                // Same 36-high, radius-18 shape as the frame above, so the two pills coincide.
                var frameBg = new Frame { HeightRequest = 36, CornerRadius = 18, StyleId = "frameBg" };
                Grid.SetRow(frameBg, 0);

                var lblNameOptions = new Label
                {
                    StyleId = "lblNameOptions",
                    Style = (Style)Application.Current.Resources["Small"],
                    Margin = new Thickness(4, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Regular"
                };
                Grid.SetRow(lblNameOptions, 0);
                // The path resolves against each item's BindingContext, so items need a Text
                // property.
                lblNameOptions.SetBinding(Label.TextProperty, "Text");

                // Setters with a TargetName find their element through the name scope of the
                // element that owns the state group, so without these registrations the named
                // setters have nothing to act on.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                nameScope.RegisterName("frameBg", frameBg);
                nameScope.RegisterName("lblNameOptions", lblNameOptions);

                var commonStates = new VisualStateGroup { Name = "CommonStates" };

                var normal = new VisualState { Name = "Normal" };
                // A setter without a target name applies to the grid itself; in both states the
                // grid keeps the primary colour.
                normal.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
                normal.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor", "frameBg"));
                normal.Setters.Add(ThemeSetter(Frame.BorderColorProperty, "LightTextColor", "DarkTextColor", "frameBg"));
                normal.Setters.Add(ThemeSetter(Label.TextColorProperty, "LightTextColor", "DarkTextColor", "lblNameOptions"));
                commonStates.States.Add(normal);

                var selected = new VisualState { Name = "Selected" };
                selected.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
                // Selected differs from Normal only in the top frame's fill and the label's
                // inverted text colour.
                selected.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "LightTextColor", "DarkTextColor", "frameBg"));
                selected.Setters.Add(ThemeSetter(Frame.BorderColorProperty, "LightTextColor", "DarkTextColor", "frameBg"));
                selected.Setters.Add(ThemeSetter(Label.TextColorProperty, "LightTextColorInverter", "DarkTextColorInverter", "lblNameOptions"));
                commonStates.States.Add(selected);

                VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

                // Insertion order sets the drawing order: frameBg paints over frame, and the label
                // paints on top of both.
                grid.Children.Add(frame);
                grid.Children.Add(frameBg);
                grid.Children.Add(lblNameOptions);
                return grid;
            }

            /// <summary>
            /// Reads both resource keys at call time, so a key absent from the application
            /// resources makes the indexer throw.
            /// </summary>
            private static Setter ThemeSetter(BindableProperty property, string lightKey, string darkKey, string targetName = null)
            {
                var setter = new Setter { TargetName = targetName, Property = property };
                var themeBinding = new AppThemeBindingExtension
                {
                    Light = Application.Current.Resources[lightKey],
                    Dark = Application.Current.Resources[darkKey]
                };
                // The markup extension yields a binding rather than a colour, so the setter
                // applies a live theme binding.
                setter.Value = ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new SetterValueTarget(setter));
                return setter;
            }

            /// <summary>
            /// Answers only IProvideValueTarget, returning itself; any other service request gets
            /// null.
            /// </summary>
            private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
            {
                public SetterValueTarget(Setter setter)
                {
                    TargetObject = setter;
                }

                public object TargetObject { get; }

                /// <summary>
                /// Reports the setter's Value property as the target being assigned.
                /// </summary>
                public object TargetProperty => typeof(Setter).GetProperty("Value");

                public object GetService(Type serviceType)
                {
                    return serviceType == typeof(IProvideValueTarget) ? this : null;
                }
            }
        }
    }
}
