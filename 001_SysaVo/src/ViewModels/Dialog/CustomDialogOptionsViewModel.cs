/*
 * Builds a single-choice popup from a list number. The constructor picks the title, subtitle and
 * option list for that number, then ticks the option whose Id matches the current choice. A later
 * change of SelectedOption stamps the picked item with the stored list number and hands it to
 * DismissModalCommand. The number is cast once and kept in sender, so the change handler can stamp
 * it without the caller passing it again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using System.Collections.Generic;

namespace SysaVo.ViewModels.Dialog
{
    /// <summary>
    /// Single choice among options, the current one ticked. The list is the one given, or the
    /// one listParam (the DialogListParam number) names. The choice goes back to the opener as
    /// PopupResultId/PopupResultText with PopupSender = listParam.
    /// </summary>
    public partial class CustomDialogOptionsViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor's list number cast to the enum. An int with no named member still casts,
        /// and it takes the default branch of the switch.
        /// </summary>
        readonly DialogListParam sender;

        [ObservableProperty]
        string title;

        [ObservableProperty]
        string subtitle;

        [ObservableProperty]
        List<DialogLists> options;

        [ObservableProperty]
        DialogLists selectedOption;

        public CustomDialogOptionsViewModel(int listParam, int selectedId, List<DialogLists> dialogList)
        {
            sender = (DialogListParam)listParam;

            // Each known number sets the headings and, when dialogList is null, a built-in list.
            // The close-motive and temperature cases have no built-in list and get an empty one,
            // so their options can only come from the caller. The default case sets no subtitle.
            switch (sender)
            {
                case DialogListParam.MyProperties:
                    Title = "Perfil";
                    Subtitle = "Escolha o perfil";
                    Options = dialogList ?? DialogLists.MyPropertiesList();
                    break;
                case DialogListParam.Captation:
                    Title = "Captações";
                    Subtitle = "Filtrar por situação";
                    Options = dialogList ?? DialogLists.CaptationList();
                    break;
                case DialogListParam.PropertiesOrder:
                    Title = "Ordenar";
                    Subtitle = "Ordenar imóveis por";
                    Options = dialogList ?? DialogLists.PropertiesOrderList();
                    break;
                case DialogListParam.CustomerServiceFilter:
                    Title = "Atendimentos";
                    Subtitle = "Mostrar atendimentos";
                    Options = dialogList ?? DialogLists.CustomerServiceFilterList();
                    break;
                case DialogListParam.CustomerServiceCloseMotive:
                    Title = "Encerrar atendimento";
                    Subtitle = "Escolha o motivo";
                    Options = dialogList ?? new List<DialogLists>();
                    break;
                case DialogListParam.Temperature:
                    Title = "Temperatura";
                    Subtitle = "Escolha a temperatura";
                    Options = dialogList ?? new List<DialogLists>();
                    break;
                case DialogListParam.ScheduleWarnings1st:
                    Title = "Primeiro aviso";
                    Subtitle = "Quando avisar antes do compromisso";
                    Options = dialogList ?? DialogLists.ScheduleWarningsList();
                    break;
                case DialogListParam.ScheduleWarnings2nd:
                    Title = "Segundo aviso";
                    Subtitle = "Quando avisar antes do compromisso";
                    Options = dialogList ?? DialogLists.ScheduleWarningsList();
                    break;
                default:
                    Title = "Opções";
                    Options = dialogList ?? new List<DialogLists>();
                    break;
            }

            // Ticking is by Id, and the rest are cleared. With selectedId 3 and options 1, 3 and
            // 5, only option 3 ends up ticked. The flags are written onto the option objects
            // themselves, including those of a caller-supplied list.
            foreach (var option in Options)
            {
                option.Selected = option.Id == selectedId;
            }
        }

        /// <summary>
        /// Runs when SelectedOption changes. A null value is ignored. Otherwise the chosen item
        /// carries sender back through DismissModalCommand, so the opener can tell which list
        /// answered.
        /// </summary>
        partial void OnSelectedOptionChanged(DialogLists value)
        {
            if (value is null)
                return;

            value.Sender = sender;
            DismissModalCommand.Execute(value);
        }
    }
}
