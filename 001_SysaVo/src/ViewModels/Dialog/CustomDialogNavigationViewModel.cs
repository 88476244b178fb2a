/*
 * Builds one action sheet from a DialogListParam number. The constructor picks the title and the
 * option list, and some lists are shaped by the profile, landlord flag or closed state it
 * receives. When the user selects an option, the option is stamped with the sheet's kind and
 * handed to DismissModalCommand, which carries it back to the page that opened the sheet. The
 * stored sender is what lets that page tell which sheet answered.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using System.Collections.Generic;

namespace SysaVo.ViewModels.Dialog
{
    /// <summary>
    /// Bottom sheet of actions. The list is chosen by listParam (the DialogListParam number) and
    /// filled in the constructor, since the page sizes the list right after creating this. The
    /// chosen action goes back to the opener as PopupResultId with PopupSender = listParam.
    /// </summary>
    public partial class CustomDialogNavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// This is kept so that each selected option can be tagged with the sheet it came from.
        /// </summary>
        readonly DialogListParam sender;

        [ObservableProperty]
        string title;

        [ObservableProperty]
        List<DialogLists> options;

        [ObservableProperty]
        DialogLists selectedOption;

        public CustomDialogNavigationViewModel(int listParam, ProfilesEnum profilesEnum, bool showLandlords, bool serviceClosed)
        {
            sender = (DialogListParam)listParam;

            switch (sender)
            {
                case DialogListParam.RealStateSign:
                    Title = "Placa";
                    Options = DialogLists.OpenRealStateSignList();
                    break;
                case DialogListParam.PropertyOptions:
                    Title = "Opções do imóvel";
                    // Only some lists depend on the extra arguments: showLandlords here, the
                    // profile for the two report lists, and serviceClosed for the service list.
                    Options = DialogLists.PropertyOptionsList(showLandlords);
                    break;
                case DialogListParam.MyPropertiesReports:
                    Title = "Relatórios";
                    Options = DialogLists.MyPropertiesReportsList(profilesEnum);
                    break;
                case DialogListParam.InstallmentReports:
                    Title = "Relatórios";
                    Options = DialogLists.InstallmentReportsList(profilesEnum);
                    break;
                case DialogListParam.Attachment:
                    Title = "Anexar";
                    Options = DialogLists.AttachmentList();
                    break;
                case DialogListParam.CustomerServiceDetails:
                    Title = "Opções";
                    Options = DialogLists.CustomerServiceDetailsList(serviceClosed);
                    break;
                case DialogListParam.BankSlipPix:
                    Title = "Pagamento";
                    Options = DialogLists.BankSlipPixList();
                    break;
                case DialogListParam.CustomerServiceSchedule:
                    Title = "Criar";
                    Options = DialogLists.CustomerServiceSchedule();
                    break;
                case DialogListParam.MyPropertiesSalesItem:
                    Title = "Opções";
                    Options = DialogLists.MyPropertiesSalesItem();
                    break;
                case DialogListParam.LeadsDetailsActions:
                    Title = "Ações";
                    Options = DialogLists.LeadsDetailsActions();
                    break;
                case DialogListParam.GalleryDownload:
                    Title = "Baixar fotos";
                    Options = DialogLists.GalleryDownloadList();
                    break;
                // A number with no matching case still gets a title and an empty list rather than
                // null, so the bindings have something to show.
                default:
                    Title = "Opções";
                    Options = new List<DialogLists>();
                    break;
            }
        }

        partial void OnSelectedOptionChanged(DialogLists value)
        {
            // A null selection is ignored, so only a real choice closes the sheet.
            if (value is null)
                return;

            // The kind is set before dismissing, so the opener receives it together with the
            // choice.
            value.Sender = sender;
            DismissModalCommand.Execute(value);
        }
    }
}
