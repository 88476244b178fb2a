/*
 * Runs the realtor menu screen. The constructor loads the menu items. Picking one, either by
 * setting SelectedMenuItem or through NavigateMenuCommand, calls NavigateMenu, which pushes the
 * page that matches the item's Id onto the Shell navigation stack. A separate toolkit-generated
 * command opens the contact card as a modal page.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor;

public partial class RealtorMenuViewModel : BaseViewModel
{
    private List<RealtorMenuItem> _realtorMenu;
    private RealtorMenuItem _selectedMenuItem;

    public List<RealtorMenuItem> RealtorMenu
    {
        get => _realtorMenu;
        set => SetProperty(ref _realtorMenu, value);
    }

    public RealtorMenuItem SelectedMenuItem
    {
        get => _selectedMenuItem;
        set
        {
            // Only a non-null value navigates, so when ViewAppearing resets the selection to null
            // the binding updates without pushing any page.
            SetProperty(ref _selectedMenuItem, value);
            if (value != null)
                NavigateMenu(value);
        }
    }

    public Command<RealtorMenuItem> NavigateMenuCommand { get; }


    public RealtorMenuViewModel()
    {
        RealtorMenu = RealtorMenuItem.LoadList();
        // Both this command and the SelectedMenuItem setter end in the same NavigateMenu call, so
        // a view can use either one.
        NavigateMenuCommand = new Command<RealtorMenuItem>(NavigateMenu);
    }


    /// <summary>
    /// O método se encarrega de limpar o item selecionado para evitar a reentrância da view
    /// </summary>
    public override void ViewAppearing()
    {
        SelectedMenuItem = null;
        base.ViewAppearing();
    }


    /// <summary>
    /// This is async void because it is the target of both the Command and the property setter.
    /// IsBusy stays set while the page is pushed. An Id outside 0 to 4 matches no case, so only
    /// IsBusy is toggled.
    /// </summary>
    private async void NavigateMenu(RealtorMenuItem item)
    {
        IsBusy = true;

        switch (item.Id)
        {
            //Visitas
            case 0:
                // The stored preference chooses the visits view. Exactly "list" opens the list
                // page, and any other value, null included, falls to the calendar page.
                var listCalendar = await SessionService.GetListCalendar();
                if (listCalendar == "list")
                    await Shell.Current.Navigation.PushAsync(new ServiceListPage());
                else
                    await Shell.Current.Navigation.PushAsync(new ServiceCalendarPage());
                break;

            //Clientes
            case 1:
                await Shell.Current.Navigation.PushAsync(new ClientsPage());
                break;

            //Imóveis
            case 2:
                await Shell.Current.Navigation.PushAsync(new RealtorPropertiesPage());
                break;

            //Captações One
            case 3:
                await Shell.Current.Navigation.PushAsync(new CaptationPage());
                break;

            //Placa Imobiliária
            case 4:
                await Shell.Current.Navigation.PushAsync(new RealStateSignPage());
                break;
        }

        IsBusy = false;
    }


    /// <summary>
    /// The attribute makes the toolkit generate a ContactCardCommand property from this method, and
    /// that is what a view binds to.
    /// </summary>
    [RelayCommand]
    async Task ContactCard()
    {
        // The modal push is wrapped in a local function so that RunNavTaskAsync receives it as a
        // delegate to await.
        async Task NavigationTask()
        {
            await Shell.Current.Navigation.PushModalAsync(new ContactCardPage());
        }

        await RunNavTaskAsync(NavigationTask);
    }
}
