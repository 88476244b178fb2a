/*
 * Builds the new-service form in code: a two-row keyboard-aware grid holds a header with back
 * button and title, a scrolling form whose controls bind by name to the binding context, a busy
 * spinner and a bottom create button. CreateField wraps each entry with a caption and underline.
 * The first appearance focuses the CPF/CNPJ entry; the first layout pass and each later appearance
 * set the page background.
 */
using SysaVo.Controls;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class CreateServicePage : BasePage
    {
        bool firstAppear = true;
        bool firstLayout = true;

        CreateServicePage BaseView;
        ImageButton ArrowBack;
        CustomEntry EntryCPFCNPJ;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The first appearance returns right after focusing, so the GrayWhite background is
            // only applied on later appearances.
            if (firstAppear)
            {
                firstAppear = false;
                EntryCPFCNPJ.Focus();
                return;
            }

            BaseView.BackgroundColor = (Color)Application.Current.Resources["GrayWhite"];
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!firstLayout)
                return;

            // Clearing the flag first makes later resizes skip this, so they keep whatever color
            // OnAppearing last set.
            firstLayout = false;
            BaseView.BackgroundColor = Color.FromHex("#0B1215");
        }

        void InitializeComponent()
        {
            BaseView = this;
            Style = GetStyle("PageStyle");
            Shell.SetNavBarIsVisible(this, false);

            var keyboardView = new KeyboardView
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header
            var header = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(header, 0);

            ArrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            Grid.SetColumn(ArrowBack, 0);
            header.Children.Add(ArrowBack);

            var title = new Label
            {
                Text = "Novo atendimento",
                Style = GetStyle("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(title, 1);
            header.Children.Add(title);
            keyboardView.Children.Add(header);

            // Form
            var scroll = new ScrollView();
            Grid.SetRow(scroll, 1);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 16,
                Padding = new Thickness(0, 16, 0, 104)
            };

            content.Children.Add(new Label
            {
                Text = "Atendimento captado",
                FontFamily = "WorkSans-Bold",
                TextTransform = TextTransform.Uppercase,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 0, 0, 0),
                Style = GetStyle("ExtraSmall")
            });

            var mediaTypes = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                Margin = new Thickness(16, 0, 16, 0),
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.Start
            };
            mediaTypes.SetBinding(BindableLayout.ItemsSourceProperty, "MediaTypes");
            BindableLayout.SetItemTemplate(mediaTypes, new DataTemplate(LoadDataTemplate));
            content.Children.Add(mediaTypes);

            content.Children.Add(new Label
            {
                Text = "Dados do cliente",
                FontFamily = "WorkSans-Bold",
                Margin = new Thickness(16, 8, 16, 0),
                TextTransform = TextTransform.Uppercase,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetStyle("ExtraSmall")
            });

            EntryCPFCNPJ = new CustomEntry
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 18
            };
            EntryCPFCNPJ.SetBinding(Entry.TextProperty, "Cpf");
            EntryCPFCNPJ.Behaviors.Add(new MaskedBehavior { Mask = "XXX.XXX.XXX-XX" });
            content.Children.Add(CreateField("CPF/CNPJ", EntryCPFCNPJ));

            var entryName = new CustomEntry
            {
                Keyboard = Keyboard.Text
            };
            entryName.SetBinding(Entry.TextProperty, "Name");
            content.Children.Add(CreateField("Nome", entryName));

            var entryPhone = new CustomEntry
            {
                Keyboard = Keyboard.Telephone,
                MaxLength = 15
            };
            entryPhone.SetBinding(Entry.TextProperty, "PhoneNumber");
            entryPhone.Behaviors.Add(new MaskedBehavior { Mask = "(XX) XXXXX-XXXX" });
            content.Children.Add(CreateField("Telefone", entryPhone));

            var entryEmail = new CustomEntry
            {
                Keyboard = Keyboard.Email
            };
            entryEmail.SetBinding(Entry.TextProperty, "Email");
            content.Children.Add(CreateField("E-mail", entryEmail));

            var entryNotes = new CustomEntry
            {
                Keyboard = Keyboard.Text
            };
            entryNotes.SetBinding(Entry.TextProperty, "Notes");
            content.Children.Add(CreateField("Observação (opcional)", entryNotes));

            content.Children.Add(new Label
            {
                Text = "Atendimento para",
                FontFamily = "WorkSans-Bold",
                Margin = new Thickness(16, 8, 16, 0),
                TextTransform = TextTransform.Uppercase,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetStyle("ExtraSmall")
            });

            var tabs = new CustomTab();
            tabs.SetBinding(CustomTab.ItemsSourceProperty, "TabItems");
            tabs.SetBinding(CustomTab.SelectedItemProperty, "SelectedTabItem");
            content.Children.Add(tabs);

            // Add property
            var addProperty = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                HorizontalOptions = LayoutOptions.End,
                ColumnSpacing = 4,
                Margin = new Thickness(16, 0, 16, 0)
            };

            var addImage = new Image
            {
                VerticalOptions = LayoutOptions.Center
            };
            addImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "add_item_light.png", "add_item_dark.png");
            Grid.SetColumn(addImage, 0);
            addProperty.Children.Add(addImage);

            var addLabel = new Label
            {
                Text = "Clique e adicione",
                Style = GetStyle("ExtraSmall"),
                VerticalOptions = LayoutOptions.Center,
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(addLabel, 1);
            addProperty.Children.Add(addLabel);

            var addButton = new Button
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                Style = GetStyle("ButtonTransparent"),
                BackgroundColor = Color.Transparent
            };
            addButton.SetBinding(Button.CommandProperty, "SelectPropertyCommand");
            Grid.SetColumnSpan(addButton, 2);
            addProperty.Children.Add(addButton);
            content.Children.Add(addProperty);

            var selectedProperties = new FlexLayout
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(16, 0, 16, 0),
                Direction = FlexDirection.Column
            };
            selectedProperties.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedProperties");
            BindableLayout.SetItemTemplate(selectedProperties, CreatePropertyItemTemplate());
            content.Children.Add(selectedProperties);

            scroll.Content = content;
            keyboardView.Children.Add(scroll);

            // Busy indicator
            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRow(busyIndicator, 1);
            keyboardView.Children.Add(busyIndicator);

            // Create button
            var createFrame = new Frame
            {
                Style = GetStyle("PrimaryShapeButton"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(createFrame, 1);

            var createButton = new Button
            {
                Text = "Criar atendimento"
            };
            createButton.SetBinding(Button.CommandProperty, "CreateServiceCommand");
            createFrame.Content = createButton;
            keyboardView.Children.Add(createFrame);

            Content = keyboardView;
        }

        StackLayout CreateField(string caption, CustomEntry entry)
        {
            var field = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Margin = new Thickness(16, 0, 16, 0)
            };

            field.Children.Add(new Label
            {
                Text = caption,
                FontFamily = "WorkSans-Light",
                TextTransform = TextTransform.Uppercase,
                Style = GetStyle("ExtraSmall")
            });

            // These assignments overwrite any HorizontalOptions, Placeholder or Margin the caller
            // set on the entry before passing it in.
            entry.HorizontalOptions = LayoutOptions.FillAndExpand;
            entry.Placeholder = "Digite aqui";
            entry.Margin = new Thickness(0, 4, 0, 0);
            field.Children.Add(entry);

            field.Children.Add(new Line { Margin = new Thickness(0, 16, 0, 0) });

            return field;
        }

        static Style GetStyle(string key) => (Style)Application.Current.Resources[key];
    }
}
