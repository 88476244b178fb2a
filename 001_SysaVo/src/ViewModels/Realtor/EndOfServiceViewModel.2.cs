/*
 * Lets the user pick a reason and close a customer service. Init loads the close motives into
 * dialogList, and ShowMotives shows them in a modal dialog. The dialog's answer comes back as
 * Shell query values. When PopupSender changes, the answer is copied into SelectedMotive and
 * MotiveName. Close then posts Service with that motive and Description, and on success returns to
 * the root and opens TalkPage.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Newtonsoft.Json.Linq;

using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;

namespace SysaVo.ViewModels.Realtor
{
    [QueryProperty(nameof(PopupResultId), nameof(PopupResultId))]
    [QueryProperty(nameof(PopupResultText), nameof(PopupResultText))]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class EndOfServiceViewModel : BaseViewModel
    {
        [ObservableProperty]
        string motiveName;

        [ObservableProperty]
        int popupResultId;

        [ObservableProperty]
        string popupResultText;

        [ObservableProperty]
        string popupSender;

        [ObservableProperty]
        string description;
        #region Commands
        public Command ShowMotivesCommand { get; }
        public Command CloseCustomerService { get; }
        #endregion
        private readonly List<DialogLists> dialogList = new List<DialogLists>();
        /// <summary>
        /// Stays 0 until the dialog returns a positive id, so Close sends 0 when no motive was
        /// picked.
        /// </summary>
        [ObservableProperty]
        int selectedMotive = 0;
        private readonly SourceEnum SourceEnum;

        JObject Service { get; set; }

        #region Constructor
        public EndOfServiceViewModel(JObject service, SourceEnum sourceEnum)
        {
            Service = service;
            SourceEnum = sourceEnum;
            ShowMotivesCommand = new Command(ShowMotives);
            CloseCustomerService = new Command(Close);
        }

        /// <summary>
        /// IsBusy stays true while the motives load, so Close returns early until loading ends.
        /// Each motive's "id" and "nome" become a DialogLists entry with an empty icon.
        /// </summary>
        public async override void Init()
        {
            IsBusy = true;
            JArray obj = await ApiRequest.CustomerServiceCloseMotives(Service);
            if (obj != null)
            {
                foreach (JToken option in obj)
                {
                    dialogList.Add(new DialogLists { Id = option.Value<int>("id"), Text = option["nome"].ToString(), Icon = "" });
                }
            }
            IsBusy = false;
        }

        #endregion

        #region Methods
        private async void ShowMotives()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.CustomerServiceCloseMotive, SelectedMotive, dialogList));
            });
        }

        private async void Close()
        {
            // Stops a second close request while one, or the motive load, is still running.
            if (IsBusy)
                return;

            await RunNavTaskAsync(async () =>
            {
                IsBusy = true;
                Service["id_motivo"] = SelectedMotive;
                JObject obj = await ApiRequest.CustomerServiceClose(User, Service, Description, (int)SourceEnum);
                if (obj != null)
                {
                    // Success clears the stack to the root without animation, then pushes
                    // TalkPage. On a null reply the page stays and IsBusy is cleared so the user
                    // can retry.
                    await Shell.Current.Navigation.PopToRootAsync(false);
                    await Shell.Current.Navigation.PushAsync(new TalkPage());
                }
                IsBusy = false;
            });
        }
        #endregion

        /// <summary>
        /// Reads PopupResultId and PopupResultText, which must already hold the dialog's answer
        /// when PopupSender is set. Only a positive id changes the selection, so a result of 0 or
        /// below keeps the earlier motive.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // On a failed parse parsedType keeps the enum's default value.
                Enum.TryParse(value, out DialogListParam parsedType);
                switch (parsedType)
                {
                    case DialogListParam.CustomerServiceCloseMotive when PopupResultId > 0:
                        SelectedMotive = PopupResultId;
                        MotiveName = PopupResultText;
                        break;
                }
                // Resetting to empty lets the same sender value raise the change again next time.
                // The nested call with an empty value is skipped by the guard above.
                PopupSender = string.Empty;
            }
        }
    }
}
