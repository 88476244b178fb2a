/*
 * Shows the user's property list. Each time the page appears, it binds the list adapter to the
 * shared ServiceRepo instance and fills the list from ServiceRepo.propList. It supplies the base
 * page's title bar as a template whose label shows the bound Title. Both back handlers go through
 * OnBackButtonPressed, which lowers the shared topNavigation level and consumes the press. The
 * platform handles the press only when no level applies.
 */
using SysaVo;
using SysaVo.Data;
using SysaVo.Data.Enums;
using SysaVo.Data.Model;
using SysaVo.Data.Model.Facility;
using SysaVo.Data.Model.Reservation;
using SysaVo.Data.Model.Violation;
using SysaVo.Data.Storing;
using SysaVo.Views.Event;
using SysaVo.Views.Violation;
using SysaVo.Views.Visitor;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.DataTemplate;

namespace SysaVo.Views.Properties {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPropertiesPage : BasePage {

        List<Events> allevents;

        public MyPropertiesPage() {


            string path = Global.get<IDatabaseHelper>().GetDatabasePath();
            var allRes = Global.get<IDatabaseHelper>().GetAllFacility();
            InitializeComponent();
        }

        protected override void OnAppearing() {
            // The list is reassigned on every appearance, so it shows the shared state as it is
            // now, not as it was when the page was built.
            ListAdapter.BindingContext = ServiceRepo.getInstance();
            principles.ItemsSource = ServiceRepo.propList;
            ArrowBack.IsVisible = true;
            ArrowBack.IsEnabled = true;
        }

        public override void addBar() {
            Xamarin.Forms.DataTemplate BasePageTemplate = new DataTemplate(() => {

                Style largeStyle = null;
                // Page resources are checked before application resources, so a page-level "Large"
                // style wins. If neither has one, or the value is not a Style, the label keeps its
                // default style.
                if (Resources.TryGetValue("Large", out object style) || Application.Current.Resources.TryGetValue("Large", out style)) {
                    largeStyle = style as Style;
                }

                Label label = new Label {
                    FontFamily = "WorkSans-Bold",
                    BackgroundColor = Color.Transparent,
                    Style = largeStyle,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 48
                };

                // The text follows the Title of whatever binding context the template item
                // receives.
                label.SetBinding(Label.TextProperty, "Title");

                return label;
            });
            BaseView.TitleBar = BasePageTemplate;
        }

        private async void MoreOptionsButton(object sender, EventArgs e) {
            await MoreOptionsHandler(btnMoreOptions);
        }

        public async void BackButton(object sender, EventArgs e) {
            OnBackButtonPressed();
        }

        internal override void BackButton() {
            OnBackButtonPressed();
        }

        protected override bool OnBackButtonPressed() {
            ServiceRepo temp = ServiceRepo.getInstance();


            // Level 2 with a visitor set drops back to level 1. For example, topNavigation 2 with
            // no visitor falls through to the next branch and resets to 0.
            if (temp.topNavigation == 2 && ServiceRepo.visitor != null) {
                temp.topNavigation = 1;
                return true;
            }

            else if (temp.topNavigation == 2 || temp.topNavigation == 3) {
                temp.topNavigation = 0;

                return true;
            }

            else {
                // Returning false lets the default back handling run.
                return false;
            }
        }
    }
}
