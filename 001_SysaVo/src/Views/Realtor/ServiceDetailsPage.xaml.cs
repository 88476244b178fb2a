/*
 * Shows a realtor service's details page: the constructor wraps the given JSON in a view model,
 * and each appearance sets the back arrow, prepares the occurrence text and installs a command
 * that scrolls releases to the newest entry.
 */
using System;
using System.Linq;
using SysaVo.Resources;
using SysaVo.ViewModels;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceDetailsPage : BasePage
    {
	    public ServiceDetailsPage(JObject jObject)
	    {
		    InitializeComponent();
		    BindingContext = new ServiceDetailsViewModel(jObject);
	    }

		
		protected override void OnAppearing()
		{
			if (BindingContext is ServiceDetailsViewModel servicesViewModel)
				if (ArrowBack != null)
				{
					ArrowBack.Source = ImageSource.FromFile(servicesViewModel.ArrowBackImage);

					if (TextOccurrence != null)
					{
						// Empty text only gets a placeholder; the StartsWith check keeps the
						// marker prefix from stacking on repeated appearances.
						if (TextOccurrence.Text == "")
							TextOccurrence.Placeholder = "Escreva o que tem que ajustar";
						else if (!TextOccurrence.Text.StartsWith("(&#10003;)"))
							TextOccurrence.Text = "(&#10003;) " + TextOccurrence.Text;
					}
				}

			base.OnAppearing();

			//scroll to newest release when the collection is updated
			((ServiceDetailsViewModel)ViewModel).CollectionUpdatedCommand = new Command(() =>
			{
				// Last() would throw on an empty list, so null or empty releases skip scrolling.
				if (((ServiceDetailsViewModel)ViewModel).Releases == null ||
				    ((ServiceDetailsViewModel)ViewModel).Releases.Count <= 0) return;

				Device.BeginInvokeOnMainThread(() =>
				{
					ReleasesCollection.ScrollTo(((ServiceDetailsViewModel)ViewModel).Releases.Last(), position: ScrollToPosition.End, animate: false);
					// The list becomes visible only after it has been scrolled to the end.
					ReleasesCollection.Opacity = 1;
				});
			});
		}

    }
}
