/*
 * Builds the occurrence details page in code: a three-row keyboard-aware grid holding a header, a
 * scrolling body of bound occurrence fields and releases, a footer with attachments and a text
 * input, and busy overlays.
 */
using SysaVo.Controls;
using SysaVo.ViewModels.Occurrence;

using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Occurrence
{
    public partial class OccurrenceDetailsPage : BasePage
    {
        private OccurrenceDetailsPage BaseView;
        private ImageButton ArrowBack;
        private Xamarin.Forms.ScrollView ScrollView;
        private CustomEditor TextOccurrence;

        public OccurrenceDetailsPage()
        {
            InitializeComponent();
        }

        private static object FindResource(string key)
        {
            // Looks the key up in application-level resources only; a missing key gives null.
            Application.Current.Resources.TryGetValue(key, out var value);
            return value;
        }

        private void InitializeComponent()
        {
            BaseView = this;
            Shell.SetNavBarIsVisible(this, false);
            this.Style = (Style)FindResource("PageStyle");

            var keyboardView = new KeyboardView
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Header
            var headerGrid = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(headerGrid, 0);

            ArrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            headerGrid.Children.Add(ArrowBack);

            var titleLabel = new Label
            {
                Text = "Detalhes",
                Style = (Style)FindResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(titleLabel, 1);
            headerGrid.Children.Add(titleLabel);

            keyboardView.Children.Add(headerGrid);

            // Details
            ScrollView = new Xamarin.Forms.ScrollView
            {
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(ScrollView, 1);

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 24)
            };

            var propertyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16, 16, 16, 0),
                Spacing = 0
            };
            propertyLayout.SetBinding(VisualElement.IsVisibleProperty, "OccurrenceDetails[endereco_completo_]");

            propertyLayout.Children.Add(new Image
            {
                Source = "properties_details.png",
                HorizontalOptions = LayoutOptions.Start
            });

            propertyLayout.Children.Add(new Label
            {
                Text = "Descrição do imóvel",
                FontFamily = "WorkSans-Medium",
                Margin = new Thickness(0, 4, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            });

            var propertyTypeLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 8, 0, 0),
                FontFamily = "WorkSans-Light",
                TextTransform = TextTransform.Uppercase,
                Style = (Style)FindResource("Small")
            };
            propertyTypeLabel.SetBinding(Label.TextProperty, "OccurrenceDetails[tipo]");
            propertyLayout.Children.Add(propertyTypeLabel);

            var addressLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 8, 0, 0),
                Style = (Style)FindResource("Custom_light_16")
            };
            addressLabel.SetBinding(Label.TextProperty, "OccurrenceDetails[endereco_completo]");
            propertyLayout.Children.Add(addressLabel);

            var referenceSpan = new Span
            {
                FontFamily = "WorkSans-Regular",
                Style = (Style)FindResource("Small")
            };
            referenceSpan.SetBinding(Span.TextProperty, "OccurrenceDetails[id_imovel]");
            propertyLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 16, 0, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "REF.: ", FontFamily = "WorkSans-Light", Style = (Style)FindResource("Small") },
                        referenceSpan
                    }
                }
            });

            var contractSpan = new Span
            {
                FontFamily = "WorkSans-Regular",
                Style = (Style)FindResource("Small")
            };
            contractSpan.SetBinding(Span.TextProperty, "OccurrenceDetails[contract]");
            var contractLabel = new Label
            {
                Margin = new Thickness(0, 16, 0, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Contrato: ", FontFamily = "WorkSans-Light", Style = (Style)FindResource("Small") },
                        contractSpan
                    }
                }
            };
            contractLabel.SetBinding(VisualElement.IsVisibleProperty, "OccurrenceDetails[contract_]");
            propertyLayout.Children.Add(contractLabel);

            propertyLayout.Children.Add(new Xamarin.Forms.Shapes.Line
            {
                Margin = new Thickness(0, 16, 0, 0)
            });

            contentLayout.Children.Add(propertyLayout);

            // Status and date
            var statusLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                Margin = new Thickness(16, 16, 16, 0)
            };

            var statusFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                CornerRadius = 8,
                VerticalOptions = LayoutOptions.Center
            };
            statusFrame.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("OccurrenceDetails[encerrada]", converter: (IValueConverter)FindResource("OccurrenceStatusColorConverter")));

            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(4),
                TextColor = (Color)FindResource("LightTextColor"),
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Medium",
                Style = (Style)FindResource("ExtraSmall")
            };
            statusLabel.SetBinding(Label.TextProperty, "OccurrenceDetails[status]");
            statusFrame.Content = statusLabel;
            statusLayout.Children.Add(statusFrame);

            var dateDescriptionSpan = new Span
            {
                FontFamily = "WorkSans-Light",
                Style = (Style)FindResource("ExtraSmall")
            };
            dateDescriptionSpan.SetBinding(Span.TextProperty, "OccurrenceDetails[desc_data]");
            var dateSpan = new Span
            {
                FontFamily = "WorkSans-Bold",
                Style = (Style)FindResource("ExtraSmall")
            };
            dateSpan.SetBinding(Span.TextProperty, "OccurrenceDetails[data]");
            statusLayout.Children.Add(new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        dateDescriptionSpan,
                        new Span { Text = " - ", FontFamily = "WorkSans-Light", Style = (Style)FindResource("ExtraSmall") },
                        dateSpan
                    }
                }
            });

            contentLayout.Children.Add(statusLayout);

            // Subject, department and number
            var subjectLabel = new Label
            {
                FontFamily = "WorkSans-Medium",
                Style = (Style)FindResource("Medium"),
                Margin = new Thickness(16, 16, 16, 0)
            };
            subjectLabel.SetBinding(Label.TextProperty, "OccurrenceDetails[assunto]");
            contentLayout.Children.Add(subjectLabel);

            var departmentSpan = new Span
            {
                FontFamily = "WorkSans-Light",
                Style = (Style)FindResource("Small"),
                TextColor = (Color)FindResource("TabColor")
            };
            departmentSpan.SetBinding(Span.TextProperty, "OccurrenceDetails[depto]");
            var numberSpan = new Span
            {
                FontFamily = "WorkSans-Light",
                Style = (Style)FindResource("Small"),
                TextColor = (Color)FindResource("TabColor")
            };
            numberSpan.SetBinding(Span.TextProperty, new Binding("OccurrenceDetails[id]", stringFormat: "Nº {0}"));
            contentLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 16, 16, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        departmentSpan,
                        new Span { Text = " " },
                        numberSpan
                    }
                }
            });

            var descriptionLabel = new Label
            {
                Margin = new Thickness(16, 16, 16, 0),
                Style = (Style)FindResource("Custom_light_14")
            };
            descriptionLabel.SetBinding(Label.TextProperty, "OccurrenceDetails[descricao]");
            contentLayout.Children.Add(descriptionLabel);

            var openingLabel = new Label
            {
                FontFamily = "WorkSans-Light",
                Style = (Style)FindResource("Small"),
                Margin = new Thickness(16, 16, 16, 0)
            };
            openingLabel.SetBinding(Label.TextProperty, new Binding("OccurrenceDetails[criacao]", stringFormat: "Abertura: {0}"));
            contentLayout.Children.Add(openingLabel);

            contentLayout.Children.Add(new Xamarin.Forms.Shapes.Line
            {
                Margin = new Thickness(16, 16, 16, 0)
            });

            // Releases
            var releasesLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0),
                Direction = FlexDirection.Column
            };
            releasesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Releases");
            var releasesTemplate = new DataTemplate();
            ((IDataTemplate)releasesTemplate).LoadTemplate = new ReleaseItemTemplate
            {
                parentValues = new object[] { releasesTemplate, releasesLayout, contentLayout, ScrollView, keyboardView, this },
                root = this
            }.LoadDataTemplate;
            BindableLayout.SetItemTemplate(releasesLayout, releasesTemplate);
            contentLayout.Children.Add(releasesLayout);

            ScrollView.Content = contentLayout;
            keyboardView.Children.Add(ScrollView);

            // Footer
            var footerLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetRow(footerLayout, 2);
            footerLayout.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                FindResource("LightBackgroundShape"), FindResource("DarkBackgroundShape"));

            var attachmentsLine = new Xamarin.Forms.Shapes.Line();
            attachmentsLine.SetBinding(VisualElement.IsVisibleProperty, "HasAttachment");
            footerLayout.Children.Add(attachmentsLine);

            var attachmentsTitleLabel = new Label
            {
                Text = "Lista de anexos",
                FontFamily = "WorkSans-Light",
                TextColor = (Color)FindResource("TabColor"),
                TextTransform = TextTransform.Uppercase,
                Margin = new Thickness(16, 16, 0, 16)
            };
            attachmentsTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "HasAttachment");
            footerLayout.Children.Add(attachmentsTitleLabel);

            var attachmentsScrollView = new Xamarin.Forms.ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 90
            };
            attachmentsScrollView.SetBinding(VisualElement.IsVisibleProperty, "HasAttachment");

            var attachmentsStack = new StackLayout();
            var attachmentsLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start
            };
            attachmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Attachments");
            var attachmentsTemplate = new DataTemplate();
            ((IDataTemplate)attachmentsTemplate).LoadTemplate = new AttachmentItemTemplate
            {
                parentValues = new object[] { attachmentsTemplate, attachmentsLayout, attachmentsStack, attachmentsScrollView, footerLayout, keyboardView, this },
                root = this
            }.LoadDataTemplate;
            BindableLayout.SetItemTemplate(attachmentsLayout, attachmentsTemplate);
            attachmentsStack.Children.Add(attachmentsLayout);
            attachmentsScrollView.Content = attachmentsStack;
            footerLayout.Children.Add(attachmentsScrollView);

            var inputFrame = new Frame
            {
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var inputGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Margin = new Thickness(0, 8, 0, 8)
            };

            var attachButton = new ImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 0, 16, 0),
                CornerRadius = 0
            };
            Grid.SetColumn(attachButton, 0);
            attachButton.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "addocurrence.png", "addocurrencedark.png");
            attachButton.SetBinding(ImageButton.CommandProperty, "AttachCommand");
            inputGrid.Children.Add(attachButton);

            var editorFrame = new Frame
            {
                Padding = new Thickness(0),
                Style = (Style)FindResource("InputFrame")
            };
            Grid.SetColumn(editorFrame, 1);

            TextOccurrence = new CustomEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                Margin = new Thickness(16, 4, 16, 4),
                MinHeight = 30,
                VerticalOptions = LayoutOptions.Center
            };
            TextOccurrence.SetBinding(Editor.TextProperty, "ReleaseText");
            editorFrame.Content = TextOccurrence;
            inputGrid.Children.Add(editorFrame);

            var sendButton = new ImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 0, 16, 0),
                CornerRadius = 0
            };
            Grid.SetColumn(sendButton, 2);
            sendButton.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "sendocurrence.png", "sendocurrencedark.png");
            sendButton.SetBinding(ImageButton.CommandProperty, "AddReleaseCommand");
            inputGrid.Children.Add(sendButton);

            inputFrame.Content = inputGrid;
            footerLayout.Children.Add(inputFrame);

            keyboardView.Children.Add(footerLayout);

            // Loading indicators
            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 64, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(busyIndicator, 0);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            keyboardView.Children.Add(busyIndicator);

            var attachmentBusyGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRowSpan(attachmentBusyGrid, 3);
            attachmentBusyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusyAttachment");
            attachmentBusyGrid.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                FindResource("LightPrimaryColorTransparent"), FindResource("DarkPrimaryColorTransparent"));

            var attachmentBusyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(attachmentBusyIndicator, 0);
            attachmentBusyGrid.Children.Add(attachmentBusyIndicator);

            keyboardView.Children.Add(attachmentBusyGrid);

            Content = keyboardView;
        }
    }
}
