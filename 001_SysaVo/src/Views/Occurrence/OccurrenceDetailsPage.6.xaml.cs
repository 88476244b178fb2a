/*
 * Code-behind for the occurrence details page. The constructor gives the page its own view model
 * and asks it to add the description and file sections. When a unit entry is completed, edits are
 * pushed into each reporting element's bound indication object. The file template is built in code
 * and binds to a file item, with the remove command reaching up to the page's view model.
 * Resources are looked up on the page first and then on the application, and the back button is
 * gated by the view model's cleanup check.
 */
using System;
using FFImageLoading.Forms;
using SysaVo.Controls.Occurrence;
using SysaVo.Services;
using SysaVo.ViewModels;
using SysaVo.ViewModels.Occurrence;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Occurrence;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OccurrenceDetailsPage : BasePage
{
    public OccurrenceDetailsPage()
    {
        InitializeComponent();
        // The binding context must be set before the section calls below, because they cast it
        // back to the view model.
        BindingContext = new OccurrenceDetailsViewModel(new ViewModelContext { PageService = DependencyService.Get<IPageService>()});
        ((OccurrenceDetailsViewModel)BindingContext).AddDescriptionSection();
        ((OccurrenceDetailsViewModel)BindingContext).AddFilesSections();
    }

    #region Unit Events

    private void OcaUnitEntryCompleted(object? sender, EventArgs e)
    {
        // The grids come from a static member of the view model, not from this page's binding
        // context. Only children that are reporting elements are inspected; other controls are
        // skipped.
        foreach (var entry in OccurrenceDetailsViewModel.SortableTabContentGrids)
        {
            foreach (var ctrl in entry.Children)
            {
                if (ctrl is BaseReportingElement element)
                    if (element.BindingContext is ASECItemIndication indication
                        && BindingContext is OccurrenceDetailsViewModel viewModel)
                    {
                        // The sender (the completed entry) is passed along with the page item's
                        // indication list, so the indication can update its Value against the
                        // whole set.
                        indication.UpdateProperty(nameof(ASECItemIndication.Value), sender!, viewModel.Item.Indications);
                    }

                    else if (element.BindingContext is ChecklistSection checklist)
                    {
                    }

                    else if (element.BindingContext is ASECEntryIndication entryIndication)
                    {
                        // The summary-comments entry receives the item's indications before
                        // Comments is updated, so it holds the current list when the update runs.
                        if (entryIndication.Entry is CustomSummaryCommentsEntry customEntry
                            && BindingContext is OccurrenceDetailsViewModel pageViewModel)
                            customEntry.SetItemIndications(pageViewModel.Item.Indications);

                        entryIndication.UpdateProperty(nameof(ASECEntryIndication.Comments), sender!);
                    }
            }
        }
    }

    #endregion

    #region File Template

    private object LoadFileTemplate()
    {
        // One auto-height row holds both the file stack and the remove button, so the button
        // overlays the file tile.
        var root = new Grid
        {
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
            RowSpacing = 2,
            Margin = new Thickness(16, 0, 0, 0),
            WidthRequest = 76
        };

        var fileStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 64,
            Spacing = 2
        };
        Grid.SetRow(fileStack, 0);

        var shapeFrame = new Frame
        {
            HeightRequest = 64,
            WidthRequest = 64,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            BorderColor = Color.Transparent
        };
        // The tile background switches between the light and dark shape colors with the app theme.
        shapeFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("LightBackgroundShape"),
            (Color)FindResource("DarkBackgroundShape"));

        var previewGrid = new Grid
        {
            RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        // The extension icon is chosen from the item's Extension through a converter. It sits
        // centred, and aspect-fit keeps its proportions.
        var extensionImage = new CachedImage
        {
            Aspect = Aspect.AspectFit,
            DownsampleToViewSize = true,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetRow(extensionImage, 0);
        extensionImage.SetBinding(CachedImage.SourceProperty,
            new Binding("Extension", converter: (IValueConverter)FindResource("ExtensionToImageConverter")));
        previewGrid.Children.Add(extensionImage);

        // The preview image is added after the icon in the same row, so it draws on top and covers
        // the icon once ImageSource loads. A theme-specific placeholder shows while it loads.
        var previewImage = new CachedImage
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            DownsampleToViewSize = true,
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(previewImage, 0);
        previewImage.SetBinding(CachedImage.SourceProperty, "ImageSource");
        previewImage.SetOnAppTheme<ImageSource>(CachedImage.LoadingPlaceholderProperty,
            "placeholder.png",
            "placeholderdark.png");
        previewGrid.Children.Add(previewImage);

        shapeFrame.Content = previewGrid;
        fileStack.Children.Add(shapeFrame);

        // The file name is shown upper-case and cut at the tail, so long names stay on one line.
        var fileNameLabel = new Label
        {
            FontFamily = "WorkSans-Light",
            TextTransform = TextTransform.Uppercase,
            Style = (Style)FindResource("ExtraSmall"),
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.TailTruncation,
            VerticalOptions = LayoutOptions.Center
        };
        fileNameLabel.SetBinding(Label.TextProperty, "FileName");
        fileStack.Children.Add(fileNameLabel);

        root.Children.Add(fileStack);

        // Aligned top-end within the same cell, the button sits over the tile's upper-right
        // corner.
        var removeButton = new ImageButton
        {
            Source = ImageSource.FromFile("customclose.png"),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = (Color)FindResource("Primary"),
            CornerRadius = 12,
            Aspect = Aspect.AspectFit,
            HeightRequest = 24,
            WidthRequest = 24
        };
        Grid.SetRow(removeButton, 0);
        // The command is found on the nearest ancestor whose binding context is the page view
        // model. The item itself is passed as the parameter through the "." binding.
        removeButton.SetBinding(ImageButton.CommandProperty,
            new Binding("RemoveFileCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OccurrenceDetailsViewModel))));
        removeButton.SetBinding(ImageButton.CommandParameterProperty, ".");
        root.Children.Add(removeButton);

        return root;
    }

    /// <summary>
    /// The page's resource dictionary wins over the application's for the same key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current.Resources[key];
    }

    #endregion

    #region Overrides

    protected override bool OnBackButtonPressed()
    {
        // Navigation back one level happens only when CleanPage returns true. The method returns
        // true either way, so the default back behaviour never runs.
        if (((OccurrenceDetailsViewModel)BindingContext).CleanPage())
            Shell.Current.GoToAsync("..");

        return true;
    }

    #endregion
}
