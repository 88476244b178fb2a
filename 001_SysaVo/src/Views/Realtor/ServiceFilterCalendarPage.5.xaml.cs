/*
 * Drives the filter page's period and status radio buttons and exports the filtered service list
 * to a spreadsheet through a web handler. Message-center events reload the page with LoadAsync
 * after a short delay. The radio handlers only show or hide the date and status frames. The export
 * handler reads those frames' checked radio buttons to build the form fields. The nested template
 * class builds the pill-shaped filter item in code, with theme-aware Normal and Selected visual
 * states.
 */
using SysaVo.Models;
using SysaVo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceFilterCalendarPage : BasePage
    {
        #region COMMUNICATION / SUBSCRIBE / GLOBAL EVENTS

        //
        // Assinanaturas na central de mensagens deste monitor
        //
        public override void SubscribeToCommunicateNotification()
        {
            // Each subscription pairs an event type with the payload type it carries;
            // ReceiveCommunicateNotification below must handle every type listed here, or the
            // event is silently ignored by its switch.
            SubscribeCommunicateEvent<Account>(this, EventType.SessionStarted);
            SubscribeCommunicateEvent<ServiceNotificationArgs>(this, EventType.PendingServiceCounterNotification);
            SubscribeCommunicateEvent<List<string>>(this, EventType.DownloadServiceItemsFinalized);
            SubscribeCommunicateEvent<ServiceNotificationArgs>(this, EventType.NotificationReceivedForeground);
            SubscribeCommunicateEvent<ServiceNotificationArgs>(this, EventType.NotificationReceivedBackground);
        }

        /// <summary>
        /// Declared async void because it overrides the message-center callback, so any exception
        /// from LoadAsync or the notification helpers is not returned to the sender.
        /// </summary>
        public override async void ReceiveCommunicateNotification(object sender, EventType eventType, object args)
        {
            switch (eventType)
            {
                case EventType.SessionStarted:
                    // The short delays before LoadAsync differ per event: 100 ms after session
                    // start, 500 ms before recounting pending services, 250 ms after a download
                    // finishes.
                    await Task.Delay(100);
                    await LoadAsync();
                    break;
                case EventType.PendingServiceCounterNotification:
                    await Task.Delay(500);
                    // The pending-service counter is recalculated before LoadAsync so the reloaded
                    // page shows the updated count.
                    ServicesBase.RecalculatePendingServiceCounter();
                    await LoadAsync();
                    break;
                case EventType.DownloadServiceItemsFinalized:
                    // A finished download is ignored while the page is busy, so no reload or icon
                    // blink starts on top of an ongoing operation.
                    if (!PageIsBusy)
                    {
                        // The session icon blinks only when the session service reports pending
                        // messages; the reload happens either way.
                        if (SessionServices.CheckForPendingSessionMessages())
                            await BlinkSessionIconAsync();

                        await Task.Delay(250);
                        await LoadAsync();
                    }
                    break;
                case EventType.NotificationReceivedForeground:
                    await ProcessForegroundNotificationAsync(sender, eventType, args);
                    break;
                case EventType.NotificationReceivedBackground:
                    await ProcessBackgroundNotificationAsync(sender, eventType, args);
                    break;
            }
        }

        #endregion
        #region EVENTS
        private void frmFiltroData_SizeChanged(object sender, EventArgs e)
        {
            Frame f = sender as Frame;
            if (f == null)
                return;

            // Sizes the frame to half of its own width minus 30, so a width of 400 requests 170;
            // the request is set only once so the new size does not shrink it again.
            if (f.WidthRequest < 0 && f.Width > 0)
                f.WidthRequest = (f.Width / 2) - 30;
        }

        /// <summary>
        /// Only the radio being checked acts; the unchecking event raised for the previously
        /// selected radio falls through both branches and does nothing.
        /// </summary>
        private async void rdoFiltroPeriodo_CheckChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            RadioButton rdo = (RadioButton)sender;
            if (rdo.IsChecked)
                if (rdo.ClassId == "3")
                {
                    // IsVisible is set before the fade, and Opacity is reset to 0, so the frame
                    // always fades in from fully transparent rather than appearing at once.
                    this.frmFiltroData.IsVisible = true;
                    this.frmFiltroData.Opacity = 0;
                    await this.frmFiltroData.FadeTo(1, 250);
                }
                else
                {
                    // Hiding also resets Opacity to 0 so the next reveal starts its fade from
                    // transparent.
                    this.frmFiltroData.IsVisible = false;
                    this.frmFiltroData.Opacity = 0;
                }
        }

        /// <summary>
        /// Unlike the period handler, an unchecked radio is also handled: the status frame is shown
        /// again if any of the five named status radios is still checked, otherwise hidden.
        /// </summary>
        private async void rdoFiltroStatus_CheckChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            RadioButton rdo = (RadioButton)sender;
            if (rdo.IsChecked)
                if (rdo.ClassId == "5")
                {
                    this.frmFiltroStatus.IsVisible = true;
                    this.frmFiltroStatus.Opacity = 0;
                    await this.frmFiltroStatus.FadeTo(1, 250);
                }
                else
                {
                    this.frmFiltroStatus.IsVisible = false;
                    this.frmFiltroStatus.Opacity = 0;
                }
            else if ((this.rdoFiltroAguardandoExecucao.IsChecked) ||
                (this.rdoFiltroEmExecucao.IsChecked) ||
                (this.rdoFiltroChamadosRecebido.IsChecked) ||
                (this.rdoFiltroAtendimentosConcluido.IsChecked) ||
                (this.rdoFiltroTransferidos.IsChecked))
            {
                this.frmFiltroStatus.IsVisible = true;
                this.frmFiltroStatus.Opacity = 0;
                await this.frmFiltroStatus.FadeTo(1, 250);
            }
            else
            {
                this.frmFiltroStatus.IsVisible = false;
                this.frmFiltroStatus.Opacity = 0;
            }
        }

        /// <summary>
        /// The connectivity check and the IsSendingOrReceiving flag both return before the try
        /// block, so the finally block only clears a flag this call has set itself; a second tap
        /// during an export is dropped.
        /// </summary>
        private async void btnGerarExcel_Clicked(object sender, EventArgs e)
        {
            if (!await CheckForInternetConnectionAsync(true))
                return;

            if (IsSendingOrReceiving)
                return;

            IsSendingOrReceiving = true;
            DateTime dtBegin = DateTime.UtcNow;

            try
            {
                ActivityIndicator.IsRunning = true;

                DateTime dtIni;
                DateTime dtFim;

                //
                // Definição das datas "dtIni" e "dtFim"
                //
                if ((this.rdoFiltroSemPeriodo.IsChecked) || (this.rdoFiltroPeriodo1Dia.IsChecked) || (this.rdoFiltroPeriodo3Dias.IsChecked) || (this.rdoFiltroPeriodo7Dias.IsChecked))
                {
                    dtFim = DateTime.UtcNow;
                    if (this.rdoFiltroSemPeriodo.IsChecked)
                        dtIni = new DateTime(1900, 1, 1);
                    else
                        dtIni = dtFim.AddDays(Convert.ToInt32(((Layout<View>)frmFiltroData.Content).Children.OfType<RadioButton>().ToList().Find(x => x.IsChecked == true).ClassId) * -1);
                }
                else
                {
                    dtIni = this.dtpFiltroDataInicio.Date;
                    dtFim = this.dtpFiltroDataFim.Date;
                }

                //
                // Definição das iniciais "nvis" e "idSituacao"
                //
                string nvis = "";
                int idSituacao = 0;
                if ((this.rdoFiltroAguardandoExecucao.IsChecked) ||
                    (this.rdoFiltroEmExecucao.IsChecked) ||
                    (this.rdoFiltroChamadosRecebido.IsChecked) ||
                    (this.rdoFiltroAtendimentosConcluido.IsChecked) ||
                    (this.rdoFiltroTransferidos.IsChecked))
                {
                    // Turns a comma list into quoted items, so a value such as A,B becomes
                    // 'A','B'.
                    nvis = "'" + AtendimentoViewModel.CodigosNvisAguardandoExecucao.Replace(",", "','") + "'";
                    idSituacao = (int)AtendimentoSituacaoEnum.Todos;
                }
                else
                {
                    nvis = "";
                    // The situation id comes from the ClassId of whichever radio is checked in the
                    // status frame, parsed as an integer; a non-numeric ClassId or no checked
                    // radio throws into the catch.
                    idSituacao = Convert.ToInt32(((Layout<View>)frmFiltroStatus.Content).Children.OfType<RadioButton>().ToList().Find(x => x.IsChecked == true).ClassId);
                }

                //
                // Exportação em Excel
                //
                var client = new System.Net.Http.HttpClient();
                // The token, account id, filter values and dates go as form-encoded POST fields;
                // dates use yyyy-MM-dd and carry no time part.
                var content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("p_token", App.CurrentSession.Account.AccessToken),
                        new KeyValuePair<string, string>("p_nvis", nvis),
                        new KeyValuePair<string, string>("p_idUsuario", App.CurrentSession.Account.Conta.Id.ToString()),
                        new KeyValuePair<string, string>("p_idSituacao", idSituacao.ToString()),
                        new KeyValuePair<string, string>("p_dtInicio", dtIni.ToString("yyyy-MM-dd")),
                        new KeyValuePair<string, string>("p_dtFim", dtFim.ToString("yyyy-MM-dd"))
                    });

                // The response from PostAsync is awaited, then the body
                // is read; any HTTP status is accepted here and the outcome comes only from the
                // JSON "success" field, so a non-JSON body throws and lands in the catch below.
                string responseString = await (await client.PostAsync("https://app.example/Api/Atendimento/GerarRelatorioExcel.ashx", content)).Content.ReadAsStringAsync();
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(responseString);
                // The numeric success field is treated like a status code: 300 or more shows the
                // returned message and stops, and the finally block still clears the spinner and
                // the busy flag.
                int success = Convert.ToInt32(result.success);
                string message = Convert.ToString(result.message);
                if (success >= 300)
                {
                    await DisplayAlert(App.Common.Alerta, message, App.Common.Ok);
                    return;
                }

                //
                // Ocorreu tudo certo
                //
                string filename = Convert.ToString(result.filename);
                // On success the returned filename and message go to the platform IShare
                // implementation resolved through DependencyService.
                DependencyService.Get<IShare>().Show(App.Common.Alerta, message, filename);
                Helpers.Logger.Log(result);
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, the network or a missing radio, is logged
                // and its message shown to the user instead of propagating out of the async void
                // handler.
                Helpers.Logger.Log(ex);
                await DisplayAlert(App.Common.Erro, ex.Message, App.Common.Ok);
            }
            finally
            {
                ActivityIndicator.IsRunning = false;

                DateTime dtEnd = DateTime.UtcNow;
                // Logs elapsed time in milliseconds with thousands separators, so 1234.6 ms prints
                // as 1,235 in a culture that uses commas.
                Helpers.Logger.Log("ServiceFilterPage: " + dtBegin.ToLongTimeString() + " - " + dtEnd.ToLongTimeString() + " Total: " + (dtEnd - dtBegin).TotalMilliseconds.ToString("#,##0"));

                IsSendingOrReceiving = false;
            }
        }


        #endregion
        #region TEMPLATES

        private sealed partial class FilterItemTemplate
        {
            /// <summary>
            /// Builds the item as a grid with two stacked frames and a label in one auto-height
            /// row; children added later are drawn on top, so the label sits over frameBg, which
            /// sits over frame.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Frame frame = new Frame
                {
                    HeightRequest = 36,
                    CornerRadius = 18,
                    VerticalOptions = LayoutOptions.Fill
                };

                Frame frameBg = new Frame
                {
                    HeightRequest = 36,
                    CornerRadius = 18,
                    VerticalOptions = LayoutOptions.Fill,
                    StyleId = "frameBg"
                };

                Label lblPreAtendimento = new Label
                {
                    Style = (Style)Application.Current.Resources["Small"],
                    Margin = new Thickness(8, 0, 8, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Regular",
                    StyleId = "lblPreAtendimento"
                };
                // The label text binds to the item's Text property, so the item's binding context
                // must expose one.
                lblPreAtendimento.SetBinding(Label.TextProperty, "Text");

                // Both frames take their width from the label's rendered width, so the pill grows
                // or shrinks with its text; the label's 8-unit side margins keep the text off the
                // rounded ends.
                frame.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", source: lblPreAtendimento));
                frameBg.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", source: lblPreAtendimento));

                Grid grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The name scope on the grid lets the visual-state setters below find frameBg and
                // the label by TargetName; without these registrations the named setters would
                // have no target.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("frameBg", frameBg);
                ((INameScope)nameScope).RegisterName("lblPreAtendimento", lblPreAtendimento);

                //
                // Estados visuais do item
                //
                VisualState normal = new VisualState { Name = "Normal" };
                // Setters with a null target apply to the grid itself.
                normal.Setters.Add(ThemeSetter(null, VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
                normal.Setters.Add(ThemeSetter("frameBg", VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
                normal.Setters.Add(ThemeSetter("frameBg", Frame.BorderColorProperty, "LightTextColor", "DarkTextColor"));
                normal.Setters.Add(ThemeSetter("lblPreAtendimento", Label.TextColorProperty, "LightTextColor", "DarkTextColor"));

                VisualState selected = new VisualState { Name = "Selected" };
                selected.Setters.Add(ThemeSetter(null, VisualElement.BackgroundColorProperty, "LightPrimaryColor", "DarkPrimaryColor"));
                // Selected differs from Normal by painting frameBg with the text color and
                // switching the label to the inverter color, giving an inverted pill.
                selected.Setters.Add(ThemeSetter("frameBg", VisualElement.BackgroundColorProperty, "LightTextColor", "DarkTextColor"));
                selected.Setters.Add(ThemeSetter("frameBg", Frame.BorderColorProperty, "LightTextColor", "DarkTextColor"));
                selected.Setters.Add(ThemeSetter("lblPreAtendimento", Label.TextColorProperty, "LightTextColorInverter", "DarkTextColorInverter"));

                // The group must be named CommonStates and the states Normal and Selected so the
                // framework's selection handling can switch between them.
                VisualStateGroup commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(normal);
                commonStates.States.Add(selected);
                VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

                Grid.SetRow(frame, 0);
                grid.Children.Add(frame);

                Grid.SetRow(frameBg, 0);
                grid.Children.Add(frameBg);

                Grid.SetRow(lblPreAtendimento, 0);
                grid.Children.Add(lblPreAtendimento);

                return grid;
            }

            /// <summary>
            /// Wraps a light/dark resource pair into a Setter whose value follows the app theme;
            /// both keys are read from the application resources when the template is built.
            /// </summary>
            private static Setter ThemeSetter(string targetName, BindableProperty property, string lightKey, string darkKey)
            {
                Setter setter = new Setter
                {
                    TargetName = targetName,
                    Property = property
                };

                AppThemeBindingExtension themeBinding = new AppThemeBindingExtension
                {
                    Light = Application.Current.Resources[lightKey],
                    Dark = Application.Current.Resources[darkKey]
                };

                // ProvideValue needs a service provider that reports the target object and
                // property, which the SetterValueTarget below supplies for the setter's Value
                // property.
                setter.Value = ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new SetterValueTarget(setter));
                return setter;
            }

            /// <summary>
            /// Minimal provider that answers only IProvideValueTarget requests with itself and
            /// returns null for any other service type.
            /// </summary>
            private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
            {
                public SetterValueTarget(Setter setter)
                {
                    TargetObject = setter;
                }

                public object TargetObject { get; }

                public object TargetProperty => typeof(Setter).GetProperty(nameof(Setter.Value));

                public object GetService(Type serviceType)
                {
                    return serviceType == typeof(IProvideValueTarget) ? this : null;
                }
            }
        }

        #endregion
    }
}
