/*
 * Backs a properties page: it takes its view model from the binding context when shown, sends an
 * update message after going back, and builds title labels styled from page or app resources.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyPropertiesPage : BasePage
{
    public MyPropertiesPage()
    {
        InitializeComponent();

        _binded = true;
    }

    protected override void OnAppearing()
    {
        // Set before base.OnAppearing so the base sees it. It is null when the binding context is
        // not a PropertiesViewModel.
        ViewModel = BindingContext as PropertiesViewModel;
        base.OnAppearing();
    }

    private async void btnBack_Clicked(object sender, EventArgs e)
    {
        await Shell.Current.Navigation.PopAsync();
        // Sent only after the pop completes, so receivers act once this page is gone.
        StrongReferenceMessenger.Default.Send(new Shared.MsgWithString("updatecategories"));
    }

    private DataTemplate CreateTitleTemplate()
    {
        return new DataTemplate(() =>
        {
            var label = new Label
            {
                FontFamily = "WorkSans-Bold",
                Style = FindStyle("Large"),
                BackgroundColor = Color.Transparent,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 48d
            };
            label.SetBinding(Label.TextProperty, "Title");
            return label;
        });
    }

    private Style FindStyle(string key)
    {
        // Page resources take precedence over app ones. A key that holds something other than a
        // Style returns null without falling back.
        if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            return pageValue as Style;
        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            return appValue as Style;
        return null;
    }
}
