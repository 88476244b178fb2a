/*
 * Opens a medium-sized popup whose bindings come from a view model built from the caller's list
 * parameter, selected id and optional dialog list.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Dialog;
using System.Collections.Generic;

namespace SysaVo.Views.Dialog
{
    public partial class DialogOptions : BasePopup
    {
        public DialogOptions(int listParam, int selectedId, List<DialogLists> dialogList = null)
        {
            InitializeComponent();
            Size = Medium;
            // When no list is supplied, the view model receives null.
            BindingContext = new DialogOptionsViewModel(listParam, selectedId, dialogList);
        }
    }
}
