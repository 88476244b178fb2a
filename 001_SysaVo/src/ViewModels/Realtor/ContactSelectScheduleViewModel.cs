/*
 * Loads the internal users from ApiRequest.UserList and groups them by sector, in name order, for
 * the picker. The user tapped is returned to NewScheduleViewModel through MessagingCenter before
 * the modal closes.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Internal users grouped by sector; the one picked goes back to NewScheduleViewModel.
    /// </summary>
    public partial class ContactSelectScheduleViewModel : BaseViewModel
    {
        [ObservableProperty]
        private ObservableCollection<UserGroup> users;

        [ObservableProperty]
        private InternalUser selectedUser;

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                var result = await ApiRequest.UserList(User);
                if (result != null)
                {
                    // Entries that are not objects are skipped. A blank sector files the user
                    // under "Outros", and a photo not starting with "http" is passed through
                    // CustomerServiceAdminUserPicture.
                    var list = result.OfType<JObject>().Select(x => new InternalUser
                    {
                        Id = $"{x["id"]}",
                        Name = $"{x["nome"]}",
                        Sector = JObjectHelper.GetVisibility(x["setor"]) ? $"{x["setor"]}" : "Outros",
                        Username = $"{x["usuario"]}",
                        Picture = JObjectHelper.GetVisibility(x["foto"]) && !$"{x["foto"]}".StartsWith("http") ? ApiRequest.CustomerServiceAdminUserPicture(x["foto"]) : $"{x["foto"]}"
                    });
                    // Groups are ordered by sector name, and users by name within each group.
                    Users = new ObservableCollection<UserGroup>(list
                        .GroupBy(x => x.Sector)
                        .OrderBy(g => g.Key)
                        .Select(g => new UserGroup(g.Key, new ObservableCollection<InternalUser>(g.OrderBy(u => u.Name)))));
                }
                // Set even when the request failed, which leaves Users null.
                Loaded = true;
            });
        }

        partial void OnSelectedUserChanged(InternalUser value)
        {
            if (value != null)
            {
                Select(value);
            }
        }

        private async void Select(InternalUser user)
        {
            await RunNavTaskAsync(async () =>
            {
                // Sent under the key NewScheduleViewModel subscribes to, before the modal closes.
                MessagingCenter.Send(user, NewScheduleViewModel.ContactSelectedMessage);
                await Shell.Current.Navigation.PopModalAsync();
            });
        }
    }
}
