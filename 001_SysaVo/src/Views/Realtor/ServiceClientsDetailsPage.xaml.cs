/*
 * Builds the client details page entirely in code: a header row with a back button bound to
 * BackCommand and a title, then a scrolling column with two avatars, a name and three cards of
 * caption/value fields. CreateField pairs a caption with a value label, CreateCard stacks those
 * fields, and named styles and colors come from FindResource. InitializeComponent must run before
 * the ArrowBack field is read, because it creates, registers and assigns that button.
 */
namespace SysaVo.Views.Realtor
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    public partial class ServiceClientsDetailsPage : BasePage
    {
        /// <summary>
        /// Reuses a name scope already attached to the page, so registering "ArrowBack" lands in
        /// the same scope other lookups use.
        /// </summary>
        private void InitializeComponent()
        {
            var arrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                StyleId = "ArrowBack"
            };
            arrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            arrowBack.SetBinding(ImageButton.CommandProperty, new Binding("BackCommand"));

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ArrowBack", arrowBack);
            ArrowBack = arrowBack;

            Style = (Style)FindResource("PageStyle");
            Shell.SetNavBarIsVisible(this, false);

            var title = new Label
            {
                Text = "Dados do cliente",
                Style = (Style)FindResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };

            var header = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            header.Children.Add(arrowBack, 0, 0);
            header.Children.Add(title, 1, 0);

            var avatars = new Grid
            {
                ColumnSpacing = 16,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            avatars.Children.Add(CreateAvatarColumn("Interna"), 0, 0);
            avatars.Children.Add(CreateAvatarColumn("Cliente"), 1, 0);

            var summary = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 8,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    avatars,
                    new Label
                    {
                        Text = "Ana Ribeiro",
                        Style = (Style)FindResource("Medium"),
                        HorizontalOptions = LayoutOptions.Center,
                        FontFamily = "WorkSans-Bold"
                    }
                }
            };

            var personalCard = CreateCard(new Thickness(16, 8, 16, 0),
                CreateField("Pessoa", CreateValue("Física")),
                CreateField("CPF/CNPJ", CreateValue("09.111.111/0001.11")),
                CreateField("I.M.", CreateMissingValue("Não informado")),
                CreateField("Tratamento/Apelido", CreateMissingValue("não informado")),
                CreateField("Nacionalidade", CreateMissingValue("não informado")),
                CreateField("Estado civil", CreateMissingValue("não informado")),
                CreateField("Data de nascimento", CreateMissingValue("não informado")),
                CreateField("Profissão", CreateMissingValue("não informado")));

            var contactCard = CreateCard(new Thickness(16, 0, 16, 0),
                CreateField("E-mail", CreateValue("ana.ribeiro@imobiliaria.example", true)),
                CreateField("Celular", CreateValue("(11)5555-0100", true)),
                CreateField("Celular 2", CreateMissingValue("Não informado")),
                CreateField("Fone (comercial)", CreateMissingValue("Não informado")),
                CreateField("Fone 2 (comercial)", CreateMissingValue("Não informado")),
                CreateField("Endereço", CreateValue("Rua Exemplo, 100, Centro, Cidade Exemplo - UF, 00000-000")),
                CreateField("Colaborador de contato", CreateMissingValue("não informado")));

            var notesCard = CreateCard(new Thickness(16, 0, 16, 0),
                CreateField("Observação", CreateValue("Não ligar depois das 19h", true)));

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 16,
                    Padding = new Thickness(0, 16, 0, 16),
                    Children = { summary, personalCard, contactCard, notesCard }
                }
            };

            var layout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            layout.Children.Add(header, 0, 0);
            layout.Children.Add(scrollView, 0, 1);

            Content = layout;
        }

        private object FindResource(string key)
        {
            // Page resources win; a key missing there falls through to the application dictionary,
            // whose indexer throws if the key is absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private StackLayout CreateAvatarColumn(string caption)
        {
            var captionLabel = CreateCaption(caption);
            captionLabel.HorizontalTextAlignment = TextAlignment.Center;

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFill
            };
            // Binds to the "foto" entry of the binding context's User indexer; a null result shows
            // avatar.png instead.
            image.SetBinding(Image.SourceProperty, new Binding("User[foto]") { TargetNullValue = "avatar.png" });

            // The corner radius of 28 is half of the 56 width and height, so the frame draws as a
            // circle.
            var frame = new Frame
            {
                HeightRequest = 56,
                WidthRequest = 56,
                CornerRadius = 28,
                HorizontalOptions = LayoutOptions.Center,
                BorderColor = Color.Transparent,
                Content = image
            };
            frame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("LightBackgroundShape"),
                (Color)FindResource("DarkBackgroundShape"));

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 4,
                Children = { captionLabel, frame }
            };
        }

        private Frame CreateCard(Thickness margin, params View[] fields)
        {
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 16
            };
            for (int i = 0; i < fields.Length; i++)
            {
                // Separator lines go only between fields: three fields give field, line, field,
                // line, field, and an empty array gives an empty card.
                if (i > 0)
                    content.Children.Add(new Xamarin.Forms.Shapes.Line());
                content.Children.Add(fields[i]);
            }

            return new Frame
            {
                Style = (Style)FindResource("CardShape"),
                Margin = margin,
                Content = content
            };
        }

        private StackLayout CreateField(string caption, Label value)
        {
            return new StackLayout
            {
                Spacing = 4,
                Children = { CreateCaption(caption), value }
            };
        }

        private Label CreateCaption(string text)
        {
            return new Label
            {
                Text = text,
                Style = (Style)FindResource("ExtraSmall"),
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Light"
            };
        }

        private Label CreateValue(string text, bool truncate = false)
        {
            var label = new Label
            {
                Text = text,
                FontFamily = "WorkSans-Medium"
            };
            // Only values passed with truncate set are cut off with an ellipsis instead of
            // wrapping.
            if (truncate)
                label.LineBreakMode = LineBreakMode.TailTruncation;
            return label;
        }

        private Label CreateMissingValue(string text)
        {
            // Reuses the normal value label and only changes its color, so placeholder text keeps
            // the same font.
            var label = CreateValue(text);
            label.TextColor = (Color)FindResource("TabColor");
            return label;
        }
    }
}
