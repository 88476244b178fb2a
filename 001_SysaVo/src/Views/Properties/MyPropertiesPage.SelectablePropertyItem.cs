/*
 * Builds in code the item template for a list of properties. Each item is a vertical stack holding
 * a two-column grid and a Line beneath it. The left column shows an 80×80 thumbnail frame with a
 * "REF." caption and id. The right column shows type, address, complement and two status tags.
 * Every value comes through an indexer binding path such as "[imov_thumb]", so each item's binding
 * context must expose a string-keyed indexer for these keys. A "Selected" visual state on the root
 * stack recolours the background of the chosen item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SysaVo.Views.Properties
{
    public partial class MyPropertiesPage : BasePage
    {
        /// <summary>
        /// Xamarin.Forms calls the factory lambda each time it realizes an item. Because every
        /// view, state group and binding is created inside the lambda, no control instance is
        /// shared between rows.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                #region Grid Master

                var stack_master = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 16
                };

                // The group and state names match the ones the selection views apply to an item's
                // root element, and stack_master is the root returned below. The empty "Normal"
                // state lets the view leave "Selected" so the background setter is removed.
                var commonStates = new VisualStateGroup() { Name = "CommonStates" };

                commonStates.States.Add(new VisualState { Name = "Normal" });

                commonStates.States.Add(new VisualState
                {
                    Name = "Selected",
                    Setters = {
                        new Setter
                        {
                            // The theme is read once, when the item is built. A later theme switch
                            // does not change this colour, unlike frame_image, which uses
                            // SetAppThemeColor. Both resource keys must exist in the application
                            // resources.
                            Property = VisualElement.BackgroundColorProperty,
                            Value = Application.Current.RequestedTheme == OSAppTheme.Dark
                                ? Application.Current.Resources["DarkPrimaryColor"]
                                : Application.Current.Resources["LightPrimaryColor"]
                        }
                    }
                });

                VisualStateManager.GetVisualStateGroups(stack_master).Add(commonStates);

                // The Auto column sizes to stack_image, which is driven by the 80-wide frame. The
                // star column gives stack_info all remaining width.
                var grid_master = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    ColumnSpacing = 8,
                };

                // image_empty and image_thumb share the single cell of the frame's inner grid.
                // image_thumb is added after it and draws on top, so the placeholder shows only
                // where the thumbnail leaves the cell uncovered, for example when no source is
                // bound.
                var image_empty = new Image
                {
                    Source = ImageSource.FromFile("properties_empty.png"),
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(image_empty, 0);

                var image_thumb = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                // The indexer value for "imov_thumb" is applied to Image.Source. With AspectFill,
                // the thumbnail fills the 80×80 frame and may be cropped.
                image_thumb.SetBinding(Image.SourceProperty, "[imov_thumb]");

                var frame_image = new Frame
                {
                    BorderColor = Color.Transparent,
                    HeightRequest = 80,
                    WidthRequest = 80,
                    Content = new Grid
                    {
                        RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } },
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            image_empty,
                            image_thumb
                        }
                    }
                };
                // Unlike the Selected setter, this background follows the app theme while the item
                // is alive.
                frame_image.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    (Color)Application.Current.Resources["LightBackgroundShape"],
                    (Color)Application.Current.Resources["DarkBackgroundShape"]);

                var label_ref_id = new Label
                {
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Center
                };
                // Shown centred under the fixed "REF." caption in stack_ref.
                label_ref_id.SetBinding(Label.TextProperty, "[imov_id_convert]");

                var stack_ref = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label
                        {
                            Text = @"REF.", FontFamily = "WorkSans-Light",
                            Style = (Style)Application.Current.Resources["ExtraSmall"],
                            TextTransform = TextTransform.Uppercase,
                            HorizontalOptions = LayoutOptions.Center
                        },
                        label_ref_id
                    }
                };

                var stack_image = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 8,
                    Children =
                    {
                        frame_image,
                        stack_ref
                    }
                };
                Grid.SetColumn(stack_image, 0);

                var label_tipo = new Label
                {
                    FontFamily = "WorkSans-Light",
                    Style = (Style)Application.Current.Resources["ExtraSmall"],
                    TextTransform = TextTransform.Uppercase,
                    TextColor = (Color)Application.Current.Resources["TabColor"]
                };
                // The tag colour comes from the "TabColor" resource and is upper-cased on display,
                // whatever the bound text's case.
                label_tipo.SetBinding(Label.TextProperty, "[imov_tipo]");

                var label_endereco = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                label_endereco.SetBinding(Label.TextProperty, "[endereco_completo]");

                var label_complemento = new Label
                {
                    FontFamily = "WorkSans-Bold"
                };
                label_complemento.SetBinding(Label.TextProperty, "[imov_complemento]");
                // Text and visibility come from different keys. The item must supply a value
                // convertible to bool under "complemento", or the label keeps its default
                // visibility.
                label_complemento.SetBinding(VisualElement.IsVisibleProperty, "[complemento]");

                var label_locacao = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    Style = (Style)Application.Current.Resources["Tiny"],
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    TextTransform = TextTransform.Uppercase,
                    Margin = new Thickness(4, 2, 4, 2)
                };
                // StringFormat appends the suffix, and TextTransform then upper-cases the whole
                // string. For example, a bound value "free" displays as "FREE (L)".
                label_locacao.SetBinding(Label.TextProperty, new Binding("[sit_loc]", stringFormat: "{0} (L)"));

                var frame_locacao = new Frame
                {
                    BackgroundColor = (Color)Application.Current.Resources["Primary"],
                    BorderColor = Color.Transparent,
                    CornerRadius = 4,
                    Content = label_locacao
                };
                // Visibility is bound on the frame rather than the label, so hiding it removes the
                // whole coloured badge. The key "[sit_loc_]" is separate from the text key
                // "[sit_loc]".
                frame_locacao.SetBinding(VisualElement.IsVisibleProperty, "[sit_loc_]");

                var label_venda = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    Style = (Style)Application.Current.Resources["Tiny"],
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    TextTransform = TextTransform.Uppercase,
                    Margin = new Thickness(4, 2, 4, 2)
                };
                // Same pattern as the rental tag. For example, "open" displays as "OPEN (V)".
                label_venda.SetBinding(Label.TextProperty, new Binding("[sit_ven]", stringFormat: "{0} (V)"));

                var frame_venda = new Frame
                {
                    BackgroundColor = (Color)Application.Current.Resources["Primary"],
                    BorderColor = Color.Transparent,
                    CornerRadius = 4,
                    Content = label_venda
                };
                // Controlled by its own key "[sit_ven_]", independently of the rental tag.
                frame_venda.SetBinding(VisualElement.IsVisibleProperty, "[sit_ven_]");

                // The two badges sit side by side. Because a hidden child takes no space in a
                // StackLayout, a lone sale tag moves to the left edge.
                var stack_tags = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Margin = new Thickness(0, 4, 0, 0),
                    Children =
                    {
                        frame_locacao,
                        frame_venda
                    }
                };

                // Start keeps the text block top-aligned beside the taller image column instead of
                // centring it.
                var stack_info = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Children =
                    {
                        label_tipo,
                        label_endereco,
                        label_complemento,
                        stack_tags
                    }
                };
                Grid.SetColumn(stack_info, 1);

                // The column attached properties were set before the children are added; both
                // children stay in the default row 0.
                grid_master.Children.Add(stack_image);
                grid_master.Children.Add(stack_info);
                #endregion

                stack_master.Children.Add(grid_master);
                stack_master.Children.Add(new Line());

                // The visual state group above is attached to this returned root, which is where a
                // selecting list view applies "Selected".
                return stack_master;
            });
        }
    }
}
