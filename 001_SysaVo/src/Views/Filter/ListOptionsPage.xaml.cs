/*
 * Builds a ListOptionsViewModel from the constructor arguments and makes it the page's binding
 * context, with no other logic here.
 */
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Models;
using SysaVo.ViewModels.Filter;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListOptionsPage : BasePage
    {
        public ListOptionsPage(ListOptionsEnum param,
                               PropertiesFilterTypeEnum propertiesFilterTypeEnum,
                               List<ListOption> listOptions = null,
                               bool rent = true)
        {
            InitializeComponent();
            // The view model takes listOptions before the filter type, unlike this constructor's
            // order; listOptions may be null and rent defaults to true.
            BindingContext = new ListOptionsViewModel(param, listOptions, propertiesFilterTypeEnum, rent);
        }
    }
}
