using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SysaVo.Controls;

namespace SysaVo.Views.Realtor
{
	public partial class ServiceCalendarPage : BasePage
	{
		private void InitializeComponent()
		{
			var customgrid = new Grid();
			var grid = new Grid();
			var imagebutton = new ImageButton();
			var label = new Label();
			var imagebutton1 = new ImageButton();
			var imagebutton2 = new ImageButton();
			var imagebutton3 = new ImageButton();
			var sfcalendar1 = new SfCalendar();
			var monthviewsettings = new MonthViewSettings();
			var yearviewsettings = new YearViewSettings();
			var refreshview = new RefreshView();
			var customcollectionview = new CustomCollectionView();
			var itemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
			var itemTemplate = new DataTemplate();
			var activityindicator = new ActivityIndicator();

			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("BaseView", this);
			if (StyleId == null) StyleId = "BaseView";
			nameScope.RegisterName("ArrowBack", imagebutton);
			if (imagebutton.StyleId == null) imagebutton.StyleId = "ArrowBack";
			nameScope.RegisterName("calendar", sfcalendar1);
			if (sfcalendar1.StyleId == null) sfcalendar1.StyleId = "calendar";
			BaseView = this;
			ArrowBack = imagebutton;
			calendar = sfcalendar1;

			Style = (Style)FindAppResource("PageStyle");
			SetValue(Shell.NavBarIsVisibleProperty, false);
			customgrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,*"));

			grid.SetValue(Grid.RowProperty, 0);
			grid.HeightRequest = 64d;
			grid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto,Auto,Auto"));

			imagebutton.SetValue(Grid.ColumnProperty, 0);
			imagebutton.VerticalOptions = LayoutOptions.Fill;
			imagebutton.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
			imagebutton.Padding = new Thickness(16, 0, 0, 0);
			imagebutton.BackgroundColor = Color.Transparent;
			imagebutton.SetBinding(ImageButton.CommandProperty, "BackCommand");
			grid.Children.Add(imagebutton);

			label.SetValue(Grid.ColumnProperty, 1);
			label.Text = "Atendimentos";
			label.Style = (Style)FindAppResource("Large");
			label.Margin = new Thickness(16, 0, 0, 0);
			label.VerticalOptions = LayoutOptions.Center;
			label.HorizontalTextAlignment = TextAlignment.Start;
			label.FontFamily = "WorkSans-Medium";
			grid.Children.Add(label);

			imagebutton1.SetValue(Grid.ColumnProperty, 2);
			imagebutton1.Source = "service_list.png";
			imagebutton1.Padding = new Thickness(8, 0, 16, 0);
			imagebutton1.BackgroundColor = Color.Transparent;
			imagebutton1.VerticalOptions = LayoutOptions.FillAndExpand;
			imagebutton1.SetBinding(ImageButton.CommandProperty, "ShowListCommand");
			grid.Children.Add(imagebutton1);

			imagebutton2.SetValue(Grid.ColumnProperty, 3);
			imagebutton2.Source = "service_filter.png";
			imagebutton2.Padding = new Thickness(0, 0, 16, 0);
			imagebutton2.BackgroundColor = Color.Transparent;
			imagebutton2.VerticalOptions = LayoutOptions.FillAndExpand;
			imagebutton2.SetBinding(ImageButton.CommandProperty, "FilterCommand");
			grid.Children.Add(imagebutton2);

			imagebutton3.SetValue(Grid.ColumnProperty, 4);
			imagebutton3.Source = "more.png";
			imagebutton3.Padding = new Thickness(0, 0, 16, 0);
			imagebutton3.BackgroundColor = Color.Transparent;
			imagebutton3.VerticalOptions = LayoutOptions.FillAndExpand;
			imagebutton3.SetBinding(ImageButton.CommandProperty, "OptionsCommand");
			grid.Children.Add(imagebutton3);
			customgrid.Children.Add(grid);

			sfcalendar1.SetValue(SfCalendar.ViewModeProperty, ViewMode.MonthView);
			sfcalendar1.SetValue(Grid.RowProperty, 1);
			sfcalendar1.SetValue(SfCalendar.EnableSwipingProperty, true);
			sfcalendar1.HeightRequest = 340d;
			sfcalendar1.FlowDirection = FlowDirection.MatchParent;
			sfcalendar1.SetValue(SfCalendar.HeaderHeightProperty, 40f);
			sfcalendar1.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindAppResource("LightBackgroundShape"), FindAppResource("DarkBackgroundShape"));
			sfcalendar1.SetValue(SfCalendar.MaximumEventIndicatorCountProperty, 1);
			sfcalendar1.SetBinding(SfCalendar.SelectedDateProperty, "SelectedDate");
			sfcalendar1.SetBinding(SfCalendar.DataSourceProperty, "CalendarEvents");
			sfcalendar1.SetBinding(SfCalendar.MonthChangedCommandProperty, "MonthChangedCommand");
			sfcalendar1.SetValue(SfCalendar.ShowYearViewProperty, false);
			sfcalendar1.VerticalOptions = LayoutOptions.Start;

			monthviewsettings.SetValue(MonthViewSettings.HeaderFontSizeProperty, 18d);
			monthviewsettings.SetValue(MonthViewSettings.DayFontSizeProperty, 16d);
			monthviewsettings.SetValue(MonthViewSettings.DayHeaderFontFamilyProperty, "WorkSans-Bold");
			monthviewsettings.SetValue(MonthViewSettings.DayCellFontFamilyProperty, "WorkSans-Regular");
			monthviewsettings.SetValue(MonthViewSettings.HeaderFontFamilyProperty, "WorkSans-Regular");
			monthviewsettings.TodayBorderColor = (Color)FindAppResource("Primary");
			monthviewsettings.SetValue(MonthViewSettings.SelectedDayTextColorProperty, Color.White);
			monthviewsettings.TodaySelectionBackgroundColor = (Color)FindAppResource("Primary");
			monthviewsettings.SetOnAppTheme(MonthViewSettings.TodayTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			monthviewsettings.DateSelectionColor = (Color)FindAppResource("Primary");
			monthviewsettings.SetValue(MonthViewSettings.CurrentMonthBackgroundColorProperty, Color.Transparent);
			monthviewsettings.SetValue(MonthViewSettings.WeekEndBackgroundColorProperty, Color.Transparent);
			monthviewsettings.SetValue(MonthViewSettings.DayHeaderBackgroundColorProperty, Color.Transparent);
			monthviewsettings.SetValue(MonthViewSettings.HeaderBackgroundColorProperty, Color.Transparent);
			monthviewsettings.SetValue(MonthViewSettings.PreviousMonthBackgroundColorProperty, Color.Transparent);
			monthviewsettings.SetValue(MonthViewSettings.CellGridOptionsProperty, CellGridOptions.None);
			monthviewsettings.SetOnAppTheme(MonthViewSettings.DayHeaderTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			monthviewsettings.SetOnAppTheme(MonthViewSettings.CurrentMonthTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			monthviewsettings.PreviousMonthTextColor = (Color)FindAppResource("TabColor");
			monthviewsettings.SetOnAppTheme(MonthViewSettings.HeaderTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			sfcalendar1.SetValue(SfCalendar.MonthViewSettingsProperty, monthviewsettings);

			yearviewsettings.SetValue(YearViewSettings.HeaderBackgroundProperty, Color.Transparent);
			yearviewsettings.SetValue(YearViewSettings.LayoutBackgroundProperty, Color.Transparent);
			yearviewsettings.SetValue(YearViewSettings.MonthHeaderBackgroundProperty, Color.Transparent);
			yearviewsettings.SetValue(YearViewSettings.MonthLayoutBackgroundProperty, Color.Transparent);
			yearviewsettings.SetOnAppTheme(YearViewSettings.MonthHeaderTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			yearviewsettings.SetOnAppTheme(YearViewSettings.YearHeaderTextColorProperty, FindAppResource("LightTextColor"), FindAppResource("DarkTextColor"));
			sfcalendar1.SetValue(SfCalendar.YearViewSettingsProperty, yearviewsettings);
			customgrid.Children.Add(sfcalendar1);

			refreshview.SetValue(Grid.RowProperty, 2);
			refreshview.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
			refreshview.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

			customcollectionview.HorizontalOptions = LayoutOptions.FillAndExpand;
			customcollectionview.Margin = new Thickness(0, 16, 0, 0);
			customcollectionview.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedCustomerService");
			customcollectionview.SetValue(SelectableItemsView.SelectionModeProperty, Xamarin.Forms.SelectionMode.Single);
			customcollectionview.SetBinding(ItemsView.ItemsSourceProperty, "CustomerServiceList");
			itemsLayout.ItemSpacing = 16d;
			customcollectionview.SetValue(StructuredItemsView.ItemsLayoutProperty, itemsLayout);
			var templateLoader = new bl
			{
				parentValues = new object[] { itemTemplate, customcollectionview, refreshview, customgrid, this },
				root = this
			};
			((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			customcollectionview.SetValue(ItemsView.ItemTemplateProperty, itemTemplate);
			refreshview.Content = customcollectionview;
			customgrid.Children.Add(refreshview);

			activityindicator.SetValue(Grid.RowProperty, 0);
			activityindicator.HeightRequest = 32d;
			activityindicator.WidthRequest = 32d;
			activityindicator.Margin = new Thickness(0, 16, 0, 0);
			activityindicator.VerticalOptions = LayoutOptions.Start;
			activityindicator.HorizontalOptions = LayoutOptions.Center;
			activityindicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
			activityindicator.IsRunning = true;
			customgrid.Children.Add(activityindicator);

			Content = customgrid;
		}

		private static object FindAppResource(string key)
		{
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
				return value;
			return null;
		}
	}
}
