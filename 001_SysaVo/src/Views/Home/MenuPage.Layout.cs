/*
 * Builds the menu page's visual tree in code: a header, a user row with a notification badge, and
 * a pull-to-refresh scroll area holding pendencies, occurrences, three menu lists and the version
 * label. Every dynamic value is bound by name to the page's binding context. A loading overlay
 * shares the content row and is shown while IsBusy is true. Styles and colors come from
 * GetStaticResource, which checks page resources before application resources.
 */
using System;
using System.Linq;
using SysaVo.Controls;
using SysaVo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class MenuPage : BasePage
    {
        CustomCollectionView ListOptionsAccess;
        CustomCollectionView ListAccess;
        CustomCollectionView ListOptionsUser;
        /// <summary>
        /// Red badge over the bell icon that holds the bound unread count.
        /// </summary>
        Frame HasNotificaation;

        /// <summary>
        /// Children of a grid cell draw in the order they are added. The photo covers the
        /// placeholder avatar, the transparent button sits over the bell so it takes the taps, and
        /// the loading grid, added last to row 2, hides the refresh view.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetNavBarIsVisible(this, false);
            Style = GetStaticResource<Style>("PageStyle");

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header: avatar and logo
            var avatarPlaceholder = new Image
            {
                Source = "avatar.png",
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(avatarPlaceholder, 0);

            var avatarImage = new Image
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(avatarImage, 0);
            avatarImage.SetBinding(Image.SourceProperty, "User[foto]");
            var editProfileTap = new TapGestureRecognizer();
            editProfileTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditProfileCommand");
            avatarImage.GestureRecognizers.Add(editProfileTap);

            var avatarGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            avatarGrid.Children.Add(avatarPlaceholder);
            avatarGrid.Children.Add(avatarImage);

            var avatarFrame = new Frame
            {
                HeightRequest = 54,
                WidthRequest = 54,
                VerticalOptions = LayoutOptions.Center,
                Content = avatarGrid
            };
            avatarFrame.SetAppThemeColor(
                VisualElement.BackgroundColorProperty,
                GetStaticResource<Color>("LightBackgroundShape"),
                GetStaticResource<Color>("DarkBackgroundShape"));

            var logo = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            logo.SetOnAppTheme<object>(
                Image.SourceProperty,
                new ImageExtension { Source = "logomenuLight" }.ProvideValue(null),
                new ImageExtension { Source = "logomenuDark" }.ProvideValue(null));

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0)
            };
            Grid.SetRow(header, 0);
            header.Children.Add(avatarFrame);
            header.Children.Add(logo);
            rootGrid.Children.Add(header);

            // User name and notifications
            var userRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Margin = new Thickness(16, 12, 0, 0),
                Padding = new Thickness(0, 2, 0, 2)
            };
            Grid.SetRow(userRow, 1);

            var userName = new Label
            {
                FontFamily = "WorkSans-Bold",
                VerticalOptions = LayoutOptions.Center,
                Style = GetStaticResource<Style>("Medium")
            };
            Grid.SetColumn(userName, 0);
            userName.SetBinding(Label.TextProperty, "User[nome]");
            userRow.Children.Add(userName);

            var notificationsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                IsVisible = true,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };
            Grid.SetColumn(notificationsGrid, 1);

            var notificationFrame = new Frame
            {
                Margin = new Thickness(0, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 32,
                WidthRequest = 32,
                CornerRadius = 12,
                Content = new Image
                {
                    Source = "notification.png",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };
            notificationsGrid.Children.Add(notificationFrame);

            var unreadCount = new Label
            {
                FontFamily = "WorkSans-Bold",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = 10,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, -2, 0, 0) : new Thickness(0)
            };
            unreadCount.SetBinding(Label.TextProperty, "UnreadNotificationsCount");

            HasNotificaation = new Frame
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 12,
                WidthRequest = 13,
                CornerRadius = 6,
                Padding = new Thickness(1),
                BackgroundColor = Color.Red,
                Margin = new Thickness(0, 3, 19, 0),
                Content = unreadCount
            };
            notificationsGrid.Children.Add(HasNotificaation);

            var notificationsButton = new Button
            {
                Style = GetStaticResource<Style>("ButtonTransparent"),
                HeightRequest = 32
            };
            notificationsButton.SetBinding(Button.CommandProperty, "OpenNotificationsCommand");
            notificationsGrid.Children.Add(notificationsButton);

            userRow.Children.Add(notificationsGrid);
            rootGrid.Children.Add(userRow);

            // Content
            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 2);
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.Fill };

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 24)
            };

            // Financial pendencies
            var pendenciesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 4,
                Margin = new Thickness(0, 24, 0, 0)
            };
            pendenciesStack.SetBinding(VisualElement.IsVisibleProperty, "HasFinancialPendencies");

            var pendenciesTitle = new Label
            {
                Text = "Pendências financeiras",
                FontFamily = "WorkSans-Regular",
                Style = GetStaticResource<Style>("ExtraSmall"),
                Margin = new Thickness(16, 0, 0, 0),
                TextTransform = TextTransform.Uppercase,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = GetStaticResource<Color>("TabColor")
            };
            pendenciesStack.Children.Add(pendenciesTitle);

            var pendenciesView = new CollectionView
            {
                HeightRequest = 110,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    ItemSpacing = 0,
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    SnapPointsAlignment = SnapPointsAlignment.Start
                }
            };
            Grid.SetRow(pendenciesView, 0);
            pendenciesView.SetBinding(ItemsView.ItemsSourceProperty, "FinancialPendencies");
            pendenciesView.ItemTemplate = CreatePendencyTemplate();
            pendenciesStack.Children.Add(pendenciesView);
            contentStack.Children.Add(pendenciesStack);

            // Occurrences
            var occurrencesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Margin = new Thickness(0, 24, 0, 0)
            };
            occurrencesStack.SetBinding(VisualElement.IsVisibleProperty, "HasOccurrences");

            var occurrencesHeader = new Grid
            {
                Margin = new Thickness(16, 0, 16, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var occurrencesTitle = new Label
            {
                Text = "Suas ocorrências",
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.Center,
                TextColor = GetStaticResource<Color>("TabColor"),
                Style = GetStaticResource<Style>("ExtraSmall"),
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetColumn(occurrencesTitle, 0);
            occurrencesHeader.Children.Add(occurrencesTitle);

            var seeAllStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 16
            };
            Grid.SetColumn(seeAllStack, 1);
            seeAllStack.Children.Add(new Label
            {
                Text = "Ver todas",
                TextColor = GetStaticResource<Color>("TabColor"),
                Style = GetStaticResource<Style>("Small"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Bold"
            });
            seeAllStack.Children.Add(new Image
            {
                Source = "arrowdetails.png",
                VerticalOptions = LayoutOptions.Center
            });
            occurrencesHeader.Children.Add(seeAllStack);

            var seeAllButton = new Button
            {
                HeightRequest = 32,
                Style = GetStaticResource<Style>("ButtonTransparent")
            };
            Grid.SetColumn(seeAllButton, 1);
            seeAllButton.SetBinding(Button.CommandProperty, "NavigateOccurrencesCommand");
            occurrencesHeader.Children.Add(seeAllButton);
            occurrencesStack.Children.Add(occurrencesHeader);

            var occurrencesView = new CollectionView
            {
                HeightRequest = 88,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    ItemSpacing = 0,
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    SnapPointsAlignment = SnapPointsAlignment.Start
                }
            };
            Grid.SetRow(occurrencesView, 0);
            occurrencesView.SetBinding(ItemsView.ItemsSourceProperty, "Occurrences");
            occurrencesView.ItemTemplate = CreateOccurrenceTemplate();
            occurrencesStack.Children.Add(occurrencesView);
            contentStack.Children.Add(occurrencesStack);

            // Main menu
            var mainMenuFrame = new Frame
            {
                Padding = new Thickness(16, 4, 16, 4),
                Margin = new Thickness(16, 24, 16, 0)
            };
            mainMenuFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowMainMenu");

            ListOptionsAccess = new CustomCollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
            };
            ListOptionsAccess.SetBinding(VisualElement.IsVisibleProperty, "ShowMainMenu");
            ListOptionsAccess.SetBinding(ItemsView.ItemsSourceProperty, "MainMenuList");
            ListOptionsAccess.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedMenuItem");
            ListOptionsAccess.ItemTemplate = new DataTemplate(new MenuItemTemplate().LoadDataTemplate);
            mainMenuFrame.Content = ListOptionsAccess;
            contentStack.Children.Add(mainMenuFrame);

            // Second menu
            var secondMenuFrame = new Frame
            {
                Padding = new Thickness(16, 4, 16, 4),
                Margin = new Thickness(16, 24, 16, 0)
            };

            ListAccess = new CustomCollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
            };
            ListAccess.SetBinding(ItemsView.ItemsSourceProperty, "SecondMenuList");
            ListAccess.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedMenuItem2");
            ListAccess.ItemTemplate = new DataTemplate(new MenuItemTemplate().LoadDataTemplate);
            secondMenuFrame.Content = ListAccess;
            contentStack.Children.Add(secondMenuFrame);

            // User menu
            var userMenuFrame = new Frame
            {
                Padding = new Thickness(16, 4, 16, 4),
                Margin = new Thickness(16, 24, 16, 0)
            };

            ListOptionsUser = new CustomCollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
            };
            ListOptionsUser.SetBinding(ItemsView.ItemsSourceProperty, "ThirdMenuList");
            ListOptionsUser.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedMenuItem3");
            ListOptionsUser.ItemTemplate = new DataTemplate(new MenuItemTemplate().LoadDataTemplate);
            userMenuFrame.Content = ListOptionsUser;
            contentStack.Children.Add(userMenuFrame);

            // App version
            var versionLabel = new Label
            {
                FontFamily = "WorkSans-Regular",
                Style = GetStaticResource<Style>("Small"),
                Margin = new Thickness(16, 24, 16, 0),
                HorizontalOptions = LayoutOptions.Center
            };
            versionLabel.SetAppThemeColor(
                Label.TextColorProperty,
                GetStaticResource<Color>("LightVersionText"),
                GetStaticResource<Color>("DarkVersionText"));
            var versionText = new FormattedString();
            versionText.Spans.Add(new Span { Text = "Versão " });
            var versionSpan = new Span();
            versionSpan.SetBinding(Span.TextProperty, "AppVersion");
            versionText.Spans.Add(versionSpan);
            versionLabel.FormattedText = versionText;
            contentStack.Children.Add(versionLabel);

            scrollView.Content = contentStack;
            refreshView.Content = scrollView;
            rootGrid.Children.Add(refreshView);

            // Loading overlay
            var loadingGrid = new Grid();
            Grid.SetRow(loadingGrid, 2);
            loadingGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            loadingGrid.SetAppThemeColor(
                VisualElement.BackgroundColorProperty,
                GetStaticResource<Color>("LightPrimaryColor"),
                GetStaticResource<Color>("DarkPrimaryColor"));

            var loadingContent = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var loadingImage = new Image { HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(loadingImage, 0);
            loadingImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "loading.png", "loadingdark.png");
            loadingContent.Children.Add(loadingImage);

            var loadingTexts = new StackLayout
            {
                Margin = new Thickness(0, 24, 0, 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetRow(loadingTexts, 1);
            loadingTexts.Children.Add(new Label
            {
                Text = "Aguarde um momento",
                Style = GetStaticResource<Style>("Medium"),
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Center
            });
            loadingTexts.Children.Add(new Label
            {
                Text = "Estamos carregando esta página",
                Style = GetStaticResource<Style>("Small"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "WorkSans-Light"
            });
            loadingContent.Children.Add(loadingTexts);

            var activityIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 35, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsRunning = true
            };
            Grid.SetRow(activityIndicator, 0);
            loadingContent.Children.Add(activityIndicator);

            loadingGrid.Children.Add(loadingContent);
            rootGrid.Children.Add(loadingGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// One card of the occurrences row: subject and expected return date; a tap opens the
        /// occurrence.
        /// </summary>
        private DataTemplate CreateOccurrenceTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame { Margin = new Thickness(16, 0, 0, 0) };
                // Each card's width comes from the item's "size" entry.
                frame.SetBinding(VisualElement.WidthRequestProperty, "[size]");
                var content = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } }
                };
                var tap = new TapGestureRecognizer();
                // Inside the template the binding context is the occurrence item, so the command
                // is looked up on the ancestor MenuViewModel.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("OpenOccurrenceCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModels.Home.MenuViewModel))));
                // "." passes the tapped item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                content.GestureRecognizers.Add(tap);

                var info = new StackLayout { VerticalOptions = LayoutOptions.Center, Margin = new Thickness(16, 0, 0, 0), Spacing = 0 };
                var subject = new Label { FontFamily = "WorkSans-Bold", HorizontalOptions = LayoutOptions.Start, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
                subject.SetAppThemeColor(Label.TextColorProperty, GetStaticResource<Color>("LightTextColor"), GetStaticResource<Color>("DarkTextColor"));
                subject.SetBinding(Label.TextProperty, "[assunto]");
                info.Children.Add(subject);
                var returnDate = new Span { FontFamily = "WorkSans-Bold", TextColor = GetStaticResource<Color>("GreenAux") };
                returnDate.SetBinding(Span.TextProperty, new Binding("[data_proxima_acao]", converter: GetStaticResource<IValueConverter>("DateToTextConverter")));
                var text = new FormattedString();
                text.Spans.Add(new Span { FontFamily = "WorkSans-Light", Text = "Previsão de retorno: " });
                text.Spans.Add(returnDate);
                info.Children.Add(new Label { Style = GetStaticResource<Style>("Small"), HorizontalOptions = LayoutOptions.Start, FormattedText = text });
                content.Children.Add(info);

                var arrow = new Image { Source = "arrowdetails.png", Margin = new Thickness(0, 0, 16, 0), VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(arrow, 1);
                content.Children.Add(arrow);
                frame.Content = content;
                return new Grid { Children = { frame } };
            });
        }

        /// <summary>
        /// If the key is missing or the value has another type, this returns default, such as null
        /// for a Style.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue) && pageValue is T pageResource)
                return pageResource;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue) && appValue is T appResource)
                return appResource;
            return default;
        }
    }
}
