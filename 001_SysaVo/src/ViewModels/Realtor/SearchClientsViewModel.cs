/*
 * Keeps the state of a paged client search. A chip picks the field through Filter. Search resets
 * paging and runs the first Load, and each later Load, from LoadMoreCommand, fetches the next page
 * from ApiRequest.ClientsList and appends it to ClientsList. Search and Load share page and
 * hasMore, and hasMore starts false, so no Load fetches anything until Search has run.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor;

/// <summary>
/// Finds one of the realtor's clients by name, CPF or phone and hands the chosen one back to the
/// page that opened the search.
/// </summary>
public partial class SearchClientsViewModel : BaseViewModel {
    /// <summary>
    /// May be null, in which case SelectClient only pops the page.
    /// </summary>
    readonly Action<JObject> clientSelected;

    [ObservableProperty]
    string searchText;

    [ObservableProperty]
    bool showSearch;

    [ObservableProperty]
    bool isNameFilter;

    [ObservableProperty]
    bool isCpfFilter;

    [ObservableProperty]
    bool isPhoneFilter;

    [ObservableProperty]
    JArray clientsList = new JArray();

    [ObservableProperty]
    int total;

    public Command FilterCommand { get; }
    public Command SearchCommand { get; }
    public Command LoadMoreCommand { get; }

    /// <summary>
    /// The next page number to request, starting at 1.
    /// </summary>
    int page = 1;
    bool hasMore;

    public SearchClientsViewModel(Action<JObject> clientSelected = null) {
        this.clientSelected = clientSelected;
        FilterCommand = new Command<string>(Filter);
        SearchCommand = new Command(Search);
        LoadMoreCommand = new Command(Load);
    }

    public override void Init() {

    }

    void OnBackCommand() {
        Application.Current.MainPage.Navigation.PopAsync();
    }

    /// <summary>
    /// The chip's text says which field the search box looks in.
    /// </summary>
    void Filter(string field) {
        IsNameFilter = field == "Nome";
        IsCpfFilter = field == "CPF";
        IsPhoneFilter = field == "Telefone";
        ShowSearch = true;
    }

    void Search() {
        if (string.IsNullOrWhiteSpace(SearchText))
            return;
        // A new search starts again from page 1 with an empty list, rather than appending to the
        // previous results.
        page = 1;
        hasMore = true;
        Total = 0;
        ClientsList = new JArray();
        Load();
    }

    async void Load() {
        // A trigger that arrives while busy is dropped, and once hasMore is false only a new
        // Search can turn it back on.
        if (IsBusy || !hasMore)
            return;

        await RunTaskAsync(async () => {
            // The clients list filters by name, e-mail, city and phone only: a CPF goes in the
            // name field.
            var text = SearchText.Trim();
            // Only the phone chip changes the field: the name chip, the CPF chip and no chip all
            // search by Name.
            var filter = IsPhoneFilter
                ? new ClientFilter { Name = "", Email = "", City = "", PhoneNumber = text }
                : new ClientFilter { Name = text, Email = "", City = "", PhoneNumber = "" };

            JObject result = await ApiRequest.ClientsList(User, page, filter);
            // A null reply stops paging but keeps the rows already loaded.
            if (result == null) {
                hasMore = false;
                return;
            }

            Total = Convert.ToInt32(result["total"] ?? 0);
            var clients = result["clientes"] as JArray ?? new JArray();
            foreach (var client in clients)
                ClientsList.Add(client);
            page++;
            // For example, with a total of 25 and pages of 10, the counts go 10, 20, 25, and
            // paging stops after the third load.
            hasMore = clients.Count > 0 && ClientsList.Count < Total;
        });
    }

    [RelayCommand]
    async Task SelectClient(JObject client) {
        if (client == null)
            return;
        // The callback runs before the pop, so the opener already has the chosen client.
        clientSelected?.Invoke(client);
        await RunNavTaskAsync(async () => {
            await Shell.Current.Navigation.PopAsync();
        });
    }

    [RelayCommand]
    async Task CreateClient() {
        await RunNavTaskAsync(async () => {
            await Shell.Current.Navigation.PushAsync(new Views.User.CreateUserPage());
        });
    }
}
