/*
 * Edits the signed-in user's profile. Init loads the full profile into the bindable fields. Save
 * sends the contact fields together with the three password fields and clears the password fields
 * when the reply is not null. ChangePicture uploads a picked image and stores the new picture in
 * the session user.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SysaVo.ViewModels.User
{
    /// <summary>
    /// The user's own profile: contacts and password, saved to the back end, and the picture.
    /// </summary>
    public partial class SettingsUserViewModel : BaseViewModel
    {
        /// <summary>
        /// The loaded profile. Its foto value is sent with a picture upload; it is null until Init
        /// succeeds.
        /// </summary>
        JObject profile;

        [ObservableProperty]
        string name;
        [ObservableProperty]
        string email;
        [ObservableProperty]
        string emailConfirm;
        [ObservableProperty]
        string phone;
        [ObservableProperty]
        string workPhone;
        [ObservableProperty]
        string workPhone2;
        [ObservableProperty]
        string mobile;
        [ObservableProperty]
        string mobile2;
        [ObservableProperty]
        string currentPassword;
        [ObservableProperty]
        string newPassword;
        [ObservableProperty]
        string newPasswordConfirm;

        public Command SaveCommand { get; }
        public Command ChangePictureCommand { get; }

        public SettingsUserViewModel()
        {
            // Both commands run their work through RunTaskAsync.
            SaveCommand = new Command(async () => await RunTaskAsync(Save));
            ChangePictureCommand = new Command(async () => await RunTaskAsync(ChangePicture));
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                profile = await ApiRequest.GetUserFullProfile(User);
                // A null profile leaves every field empty.
                if (profile == null)
                    return;
                Name = $"{profile["nome"]}";
                Email = $"{profile["email"]}";
                // Prefilled with the same address, so the pair matches unless the user edits one
                // of them.
                EmailConfirm = Email;
                Phone = $"{profile["fone"]}";
                WorkPhone = $"{profile["fone_com"]}";
                WorkPhone2 = $"{profile["fone_com_2"]}";
                Mobile = $"{profile["celular"]}";
                Mobile2 = $"{profile["celular2"]}";
            });
        }

        /// <summary>
        /// Name is shown but not sent.
        /// </summary>
        async System.Threading.Tasks.Task Save()
        {
            var data = new JObject
            {
                ["id"] = User["id"],
                ["email"] = Email,
                ["email_confirm"] = EmailConfirm,
                ["fone"] = Phone,
                ["fone_com"] = WorkPhone,
                ["fone_com_2"] = WorkPhone2,
                ["celular"] = Mobile,
                ["celular2"] = Mobile2,
                ["senha_atual"] = CurrentPassword,
                ["senha_nova"] = NewPassword,
                ["senha_nova_confirm"] = NewPasswordConfirm
            };
            // Any non-null reply counts as success. On failure the passwords stay filled so the
            // user can retry.
            if (await ApiRequest.UpdateUserProfile(data) != null)
            {
                CurrentPassword = NewPassword = NewPasswordConfirm = string.Empty;
                await Shell.Current.DisplayToastAsync("Perfil atualizado");
            }
        }

        async System.Threading.Tasks.Task ChangePicture()
        {
            // Cancelling the picker changes nothing.
            var picture = await MediaService.SelectPicture();
            if (picture == null)
                return;
            // The reply is the raw envelope; a refusal carries its text in the usual message keys.
            var reply = JObject.Parse(await ApiRequest.UpdateUserProfilePicture(User, picture, $"{profile?["foto"]}") ?? "{}");
            // A missing or false execucao counts as a refusal. A null upload reply is parsed as
            // "{}" and also ends up here.
            if (reply.Value<bool?>("execucao") != true)
            {
                new Models.BaseModel().SendMessage(reply);
                return;
            }
            // The menu's avatar shows the session user's picture.
            User["foto"] = reply["retorno"]?["foto"];
            // Saves the changed user back to the session so the new picture is kept.
            SessionService.SetUserSession(User);
            await Shell.Current.DisplayToastAsync("Foto atualizada");
        }
    }
}
