/*
 * Builds the page from its markup, then binds it to a view model made from the given service list
 * filter.
 */
namespace SysaVo.Views.Realtor
{
    using Xamarin.Forms;
    using SysaVo.Models;
    using SysaVo.ViewModels;
    using SysaVo.ViewModels.Realtor;
    
    
    public partial class ServiceFilterListPage : SysaVo.Views.BasePage
    {
        public ServiceFilterListPage(ServiceListFilter serviceListFilter)
        {
            InitializeComponent();
            // Each page instance gets a new view model wrapping the filter passed in.
            BindingContext = new ServiceFilterListViewModel(serviceListFilter);
        }
    }
}
