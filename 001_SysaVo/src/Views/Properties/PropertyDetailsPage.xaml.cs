using System;
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PropertyDetailsPage : BasePage {
		/// <summary>
		/// The gradient behind the top bar, over the photos.
		/// </summary>
		public bool ShowShadow { get; set; } = true;

		private async void BackButton_Clicked(object sender, EventArgs e)
		{
			await Shell.Current.Navigation.PopAsync();
		}

		private void Share_Clicked(object sender, EventArgs e)
		{
			(BindingContext as PropertyDetailsViewModel)?.ShareCommand.Execute(null);
		}
	}
}
