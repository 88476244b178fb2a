/*
 * Turns one text command into an action on the running Forms app and returns a line of feedback,
 * or null for quit. Execute splits off the verb, walks the shown page (the last of ShownPages from
 * MainPage) into numbered lines kept in lastLines, and dispatches to a handler. Find resolves a
 * number or a text against those lines: it tries the line number, then x:Name, then an exact key,
 * then a substring, and prefers actionable kinds such as buttons over list items. Actions go
 * through the Forms controller interfaces (clicks, tap recognizers, row taps, selection), or
 * through a renderer's native buttons and dialogs for tabs and date pickers when that renderer is
 * found. Render builds the screen text from the same walk plus open alerts, dialogs, notifications
 * and recorded events. A lookup that fails throws an ArgumentException whose message is meant for
 * the user, and the one remembered focused element is unfocused before another element takes
 * focus.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;
using DatePicker = Xamarin.Forms.DatePicker;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>The commands, one a line, as typed on standard input or given to Do.</summary>
        public const string Commands =
@"tap TEXT|N          tap a button, a tappable element, a list item, a field (focus) or a toolbar item
type FIELD TEXT     type into an entry, editor or search bar (FIELD: N, x:Name, placeholder or label; quote it if it has spaces); a search bar also searches
pick FIELD ITEM     choose ITEM in a picker, a date (dd/MM/yyyy) or a time (HH:mm); with a date dialog open, sets its date
check TEXT|N        toggle a switch or a checkbox, choose a radio button
select N            select list item N, or tap chart point N
scroll              scroll every list to its end (loads more where the list does)
refresh             pull to refresh
back                the back key
tab TITLE           tap a tab
alert BUTTON        answer the open alert, action sheet, prompt or dialog
push JSON           an incoming Firebase message: {""notification"":{""title"":..,""body"":..},""data"":{..}}
open [N]            tap notification N (the newest by default)
screen              show the screen
quit                stop";

        Element focused;

        Page ShownPage()
        {
            var root = Application.Current?.MainPage;
            return Current == null || root == null ? null : ShownPages(root).Last();
        }

        string Render()
        {
            var sb = new StringBuilder();
            if (Current == null)
                sb.AppendLine("(the app is closed)");
            var page = ShownPage();
            if (page != null)
            {
                lastLines = walker.Walk(page);
                sb.AppendLine($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==");
                var tabs = Tabs(page);
                if (tabs != null)
                    sb.AppendLine(tabs);
                foreach (var line in lastLines)
                    sb.AppendLine(line.ToString());
            }
            lock (alerts)
                foreach (var alert in alerts)
                    sb.AppendLine($"alert: {alert.Title}{(string.IsNullOrEmpty(alert.Message) ? "" : " — " + alert.Message)}{(alert.IsPrompt ? $" \"{alert.Text}\"" : "")}  {string.Join(" ", alert.Buttons.Select(b => $"[{b}]"))}");
            foreach (var dialog in Dialog.Showing)
            {
                var buttons = dialog is AlertDialog a ? string.Join(" ", a.Buttons.Values.Select(b => $"[{b.Text}]")) : "";
                var what = dialog is DatePickerDialog d ? $"date {d.DatePicker.DateTime:dd/MM/yyyy}" : dialog.GetType().Name;
                sb.AppendLine($"dialog: {what}  {buttons}");
            }
            var notifications = NotificationManager.FromContext(Android.App.Application.Context).GetActiveNotifications();
            for (int i = 0; i < notifications.Length; i++)
            {
                var extras = notifications[i].Notification.Extras;
                sb.AppendLine($"notification {i + 1}: {extras.GetString(Notification.ExtraTitle)} — {extras.GetString(Notification.ExtraText)}");
            }
            lock (events)
                foreach (var e in events)
                    sb.AppendLine(e);
            return sb.ToString().TrimEnd('\n');
        }

        static string Tabs(Page page)
        {
            if (!(Application.Current?.MainPage is Shell shell) || shell.CurrentItem == null || !Shell.GetTabBarIsVisible(page)
                || shell.Navigation.ModalStack.Count > 0)
                return null;
            var sections = ((IShellItemController)shell.CurrentItem).GetItems();
            var parts = new List<string>();
            if (sections.Count > 1)
                parts.Add("tabs: " + string.Join(" | ", sections.Select(s => s == shell.CurrentItem.CurrentItem ? $"[{s.Title}]" : s.Title)));
            var section = shell.CurrentItem.CurrentItem;
            var contents = section == null ? null : ((IShellSectionController)section).GetItems();
            if (contents?.Count > 1)
                parts.Add("top tabs: " + string.Join(" | ", contents.Select(c => c == section.CurrentItem ? $"[{c.Title}]" : c.Title)));
            return parts.Count == 0 ? null : string.Join("\n", parts);
        }

        string Execute(string command)
        {
            command = command?.Trim() ?? "";
            int space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            var page = ShownPage();
            lastLines = page == null ? new List<Line>() : walker.Walk(page);

            switch (verb)
            {
                case "":
                case "screen":
                    return "";
                case "quit":
                    return null;
                case "help":
                    return Commands;
                case "tap":
                    return Tap(Find(rest, l => l.Kind != "list"));
                case "type":
                {
                    var (field, text) = SplitField(rest);
                    return TypeInto(field, text);
                }
                case "pick":
                {
                    var (field, item) = SplitField(rest);
                    return Pick(field, item);
                }
                case "check":
                    return Check(Find(rest, l => l.Kind == "switch" || l.Kind == "checkbox" || l.Kind == "radio"));
                case "select":
                    return Select(Find(rest, l => l.Kind == "item"));
                case "scroll":
                    return Scroll(page);
                case "refresh":
                    return Refresh(page);
                case "back":
                    return Back();
                case "tab":
                    return Tab(rest);
                case "alert":
                    return Answer(rest);
                case "push":
                    return Push(rest);
                case "open":
                    return Open(rest);
                default:
                    return $"unknown command '{verb}'\n{Commands}";
            }
        }

        static (string field, string rest) SplitField(string text)
        {
            if (text.StartsWith("\""))
            {
                int close = text.IndexOf('"', 1);
                if (close > 0)
                    return (text.Substring(1, close - 1), text.Substring(close + 1).Trim());
            }
            int space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }

        static IEnumerable<string> Keys(Line line)
        {
            if (!string.IsNullOrEmpty(line.Caption))
                yield return line.Caption;
            foreach (var part in line.Parts)
                yield return part;
            foreach (var image in line.Images)
                yield return image;
            if (line.Parts.Count > 1)
                yield return string.Join(" | ", line.Parts);
            if (line.Element is Element e && !string.IsNullOrEmpty(e.AutomationId))
                yield return e.AutomationId;
        }

        /// <summary>The element the page's XAML names so (x:Name), if any.</summary>
        Element ByName(string name)
        {
            try
            {
                return ShownPage()?.FindByName(name) as Element;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        static readonly string[] Actionable = { "button", "imagebutton", "tap", "item", "toolbar" };

        /// <summary>The line numbered N, else the one whose text (or x:Name) is the text, else one that contains it.</summary>
        Line Find(string what, Func<Line, bool> filter)
        {
            what = what.Trim();
            if (what.Length == 0)
                throw new ArgumentException("say which: a number or a text");
            if (int.TryParse(what, out int n))
            {
                var numbered = lastLines.FirstOrDefault(l => l.Number == n);
                if (numbered == null || !filter(numbered))
                    throw new ArgumentException($"no [{n}] of that kind on the screen");
                return numbered;
            }
            var candidates = lastLines.Where(filter).ToList();
            if (ByName(what) is Element named && candidates.FirstOrDefault(l => l.Element == named) is Line byName)
                return byName;
            var exact = candidates.Where(l => Keys(l).Any(k => string.Equals(k.Trim(), what, StringComparison.OrdinalIgnoreCase))).ToList();
            // A control named so comes before a list item that merely shows the text.
            var found = exact.FirstOrDefault(l => Actionable.Contains(l.Kind) && string.Equals(l.Caption?.Trim(), what, StringComparison.OrdinalIgnoreCase))
                ?? exact.FirstOrDefault(l => Actionable.Contains(l.Kind)) ?? exact.FirstOrDefault()
                ?? candidates.FirstOrDefault(l => Keys(l).Any(k => k.Contains(what, StringComparison.OrdinalIgnoreCase)) && Actionable.Contains(l.Kind))
                ?? candidates.FirstOrDefault(l => Keys(l).Any(k => k.Contains(what, StringComparison.OrdinalIgnoreCase)));
            return found ?? throw new ArgumentException($"nothing like '{what}' on the screen");
        }

        string Tap(Line line)
        {
            switch (line.Kind)
            {
                case "button":
                case "imagebutton":
                {
                    var view = (VisualElement)line.Element;
                    if (!view.IsEnabled)
                        return $"[{line.Number}] is disabled";
                    var button = (IButtonController)view;
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return $"tapped [{line.Number}]";
                }
                case "toolbar":
                    ((IMenuItemController)line.Element).Activate();
                    return $"tapped [{line.Number}]";
                case "tap":
                    return FireTap((View)line.Element) ? $"tapped [{line.Number}]" : $"[{line.Number}] is disabled";
                case "item":
                    if (line.ItemView != null && HasTapRecognizer(line.ItemView))
                        return FireTap(line.ItemView) ? $"tapped [{line.Number}]" : $"[{line.Number}] is disabled";
                    return Select(line);
                case "group":
                    return line.ItemView != null && FireTap(line.ItemView) ? $"tapped [{line.Number}]" : "nothing happens";
                case "switch":
                case "checkbox":
                case "radio":
                    return Check(line);
                case "date" when walker.RendererOf((VisualElement)line.Element) is DatePickerRenderer renderer:
                    renderer.Control.PerformClick();
                    return $"tapped [{line.Number}]";
                case "entry":
                case "editor":
                case "search":
                case "picker":
                case "date":
                case "time":
                    Focus((VisualElement)line.Element);
                    return $"focused [{line.Number}]";
                default:
                    // A touch goes to the nearest element that takes it.
                    for (Element child = line.Element, e = child?.Parent; e != null; child = e, e = e.Parent)
                    {
                        if (e is Button || e is ImageButton)
                        {
                            ((IButtonController)e).SendClicked();
                            return $"tapped [{line.Number}]";
                        }
                        // A text-less button laid later over the same grid cells covers what is under it.
                        if (e is Grid grid && child is View under && OverlayButton(grid, under) is Button cover)
                        {
                            if (!cover.IsEnabled)
                                return $"[{line.Number}] is disabled";
                            ((IButtonController)cover).SendClicked();
                            return $"tapped [{line.Number}]";
                        }
                        if (e is View v && HasTapRecognizer(v))
                            return FireTap(v) ? $"tapped [{line.Number}]" : $"[{line.Number}] is disabled";
                    }
                    return "nothing happens";
            }
        }

        static Button OverlayButton(Grid grid, View under)
        {
            bool Overlaps(View a, View b) =>
                Grid.GetRow(a) < Grid.GetRow(b) + Grid.GetRowSpan(b) && Grid.GetRow(b) < Grid.GetRow(a) + Grid.GetRowSpan(a) &&
                Grid.GetColumn(a) < Grid.GetColumn(b) + Grid.GetColumnSpan(b) && Grid.GetColumn(b) < Grid.GetColumn(a) + Grid.GetColumnSpan(a);
            var children = grid.Children.ToList();
            return children.Skip(children.IndexOf(under) + 1).OfType<Button>()
                .FirstOrDefault(b => b.IsVisible && string.IsNullOrEmpty(b.Text) && Overlaps(b, under));
        }

        static bool HasTapRecognizer(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool FireTap(View view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is VisualElement ve && !ve.IsEnabled)
                    return false;
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var single = taps.Where(t => t.NumberOfTapsRequired <= 1).ToList();
            foreach (var tap in single.Count > 0 ? single : taps)
                tap.SendTapped(view);
            return true;
        }

        void Focus(VisualElement element)
        {
            if (focused != null && focused != element && focused is VisualElement old)
                old.Unfocus();
            element.Focus();
            focused = element;
        }

        string TypeInto(string field, string text)
        {
            OpenAlert prompt;
            lock (alerts)
                prompt = alerts.LastOrDefault(a => a.IsPrompt);
            Line line;
            try
            {
                line = Find(field, l => l.Kind == "entry" || l.Kind == "editor" || l.Kind == "search");
            }
            catch (ArgumentException) when (prompt != null)
            {
                prompt.Text = text;
                return "typed into the prompt";
            }
            var element = (VisualElement)line.Element;
            if (!element.IsEnabled)
                return $"[{line.Number}] is disabled";
            Focus(element);
            switch (element)
            {
                case Entry entry:
                    // One key at a time, as a keyboard types, so masks that change as the text grows see each step.
                    entry.Text = "";
                    foreach (var key in entry.MaxLength >= 0 && text.Length > entry.MaxLength ? text.Substring(0, entry.MaxLength) : text)
                        entry.Text += key;
                    break;
                case Editor editor:
                    editor.Text = text;
                    break;
                case SearchBar search:
                    search.Text = text;
                    // Android submits no empty query; clearing the text refreshes the page itself.
                    if (text.Length > 0)
                        ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
            }
            return $"typed into [{line.Number}]";
        }

        static readonly string[] DateFormats = { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd", "dd/MM/yy" };

        static DateTime ParseDate(string text) =>
            DateTime.TryParseExact(text.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date : throw new ArgumentException($"'{text}' is not a date (dd/MM/yyyy)");

        string Pick(string field, string item)
        {
            if (Dialog.Showing.LastOrDefault() is DatePickerDialog open)
            {
                var date = ParseDate(string.IsNullOrEmpty(item) ? field : item);
                open.UpdateDate(date.Year, date.Month - 1, date.Day);
                return $"dialog date set to {date:dd/MM/yyyy}";
            }
            var line = Find(field, l => l.Kind == "picker" || l.Kind == "date" || l.Kind == "time");
            var element = (VisualElement)line.Element;
            if (!element.IsEnabled)
                return $"[{line.Number}] is disabled";
            switch (element)
            {
                case Picker picker:
                {
                    var items = picker.Items;
                    int index = items.ToList().FindIndex(i => string.Equals(i?.Trim(), item, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        index = items.ToList().FindIndex(i => i != null && i.Contains(item, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        return $"[{line.Number}] has no '{item}': {string.Join(" | ", items)}";
                    Focus(picker);
                    picker.SelectedIndex = index;
                    picker.Unfocus();
                    return $"picked '{items[index]}' in [{line.Number}]";
                }
                case DatePicker datePicker:
                {
                    var date = ParseDate(item);
                    if (walker.RendererOf(datePicker) is DatePickerRenderer renderer)
                    {
                        renderer.Control.PerformClick();
                        if (Dialog.Showing.LastOrDefault() is DatePickerDialog dialog)
                        {
                            dialog.UpdateDate(date.Year, date.Month - 1, date.Day);
                            dialog.GetButton(-1)?.PerformClick();
                            return $"picked {date:dd/MM/yyyy} in [{line.Number}]";
                        }
                    }
                    datePicker.Date = date;
                    return $"picked {date:dd/MM/yyyy} in [{line.Number}]";
                }
                case Syncfusion.SfCalendar.XForms.SfCalendar calendar:
                {
                    // A tap on a day: the calendar first shows that day's month, then selects it.
                    var date = ParseDate(item);
                    calendar.MoveToDate = date;
                    calendar.SelectedDate = date;
                    return $"picked {date:dd/MM/yyyy} in [{line.Number}]";
                }
                case TimePicker timePicker:
                {
                    if (!TimeSpan.TryParseExact(item.Trim(), new[] { @"hh\:mm", @"h\:mm" }, CultureInfo.InvariantCulture, out var time))
                        return $"'{item}' is not a time (HH:mm)";
                    Focus(timePicker);
                    timePicker.Time = time;
                    timePicker.Unfocus();
                    return $"picked {item} in [{line.Number}]";
                }
            }
            return "nothing to pick";
        }

        static string Check(Line line)
        {
            var element = (VisualElement)line.Element;
            if (!element.IsEnabled)
                return $"[{line.Number}] is disabled";
            switch (element)
            {
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return $"[{line.Number}] is {(toggle.IsToggled ? "on" : "off")}";
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    return $"[{line.Number}] is {(box.IsChecked ? "checked" : "unchecked")}";
                case Syncfusion.XForms.Buttons.SfCheckBox sfBox:
                    sfBox.IsChecked = !sfBox.IsChecked;
                    return $"[{line.Number}] is {(sfBox.IsChecked ? "checked" : "unchecked")}";
                case RadioButton radio:
                    radio.IsChecked = true;
                    return $"[{line.Number}] is chosen";
            }
            return "nothing to check";
        }

        string Select(Line line)
        {
            switch (line.ItemsOwner)
            {
                case Syncfusion.SfChart.XForms.SfChart when line.Series != null:
                    line.Series.SelectedDataPointIndex = line.ItemIndex;
                    return $"selected [{line.Number}]";
                case ListView list:
                    if (!list.IsEnabled)
                        return "the list is disabled";
                    ((IListViewController)list).NotifyRowTapped(line.ItemIndex, line.Cell);
                    return $"selected [{line.Number}]";
                case Xamarin.Forms.CarouselView carousel:
                    carousel.Position = line.ItemIndex;
                    return $"showing [{line.Number}]";
                case SelectableItemsView selectable:
                    if (!selectable.IsEnabled)
                        return "the list is disabled";
                    switch (selectable.SelectionMode)
                    {
                        case SelectionMode.Single:
                            selectable.SelectedItem = line.Item;
                            return $"selected [{line.Number}]";
                        case SelectionMode.Multiple:
                            if (selectable.SelectedItems.Contains(line.Item))
                                selectable.SelectedItems.Remove(line.Item);
                            else
                                selectable.SelectedItems.Add(line.Item);
                            return $"toggled [{line.Number}]";
                        default:
                            return line.ItemView != null && HasTapRecognizer(line.ItemView) && FireTap(line.ItemView)
                                ? $"tapped [{line.Number}]" : "the list doesn't select";
                    }
            }
            return "nothing to select";
        }

        static IEnumerable<Element> Descendants(Element root) => ((IElementController)root).Descendants();

        string Scroll(Page page)
        {
            int count = 0;
            foreach (var e in Descendants(page).ToList())
            {
                if (e is ItemsView items && items.IsVisible && items.RemainingItemsThreshold >= 0)
                {
                    items.SendRemainingItemsThresholdReached();
                    count++;
                }
                else if (e is ListView list && list.IsVisible && list.TemplatedItems.Count > 0)
                {
                    list.SendCellAppearing(list.TemplatedItems[list.TemplatedItems.Count - 1]);
                    count++;
                }
            }
            return count == 0 ? "nothing to scroll" : "scrolled to the end";
        }

        string Refresh(Page page)
        {
            foreach (var e in Descendants(page).ToList())
            {
                if (e is RefreshView refresh && refresh.IsVisible && refresh.IsEnabled)
                {
                    refresh.IsRefreshing = true;
                    return "refreshing";
                }
                if (e is ListView list && list.IsVisible && list.IsPullToRefreshEnabled)
                {
                    list.BeginRefresh();
                    return "refreshing";
                }
            }
            return "nothing to refresh";
        }

        string Back()
        {
            var activity = Current;
            if (activity == null)
                return "the app is closed";
            activity.OnBackPressed();
            if (activity.IsFinishing)
            {
                Destroy(activity);
                return Current == null ? "back: the app is closed" : "back";
            }
            return "back";
        }

        string Tab(string title)
        {
            var root = Application.Current?.MainPage;
            bool Is(string t) => string.Equals(t?.Trim(), title.Trim(), StringComparison.OrdinalIgnoreCase);
            if (root is Shell shell)
            {
                if (walker.RendererOf(shell) is IVisualElementRenderer renderer
                    && FindButton(renderer.View, Is) is Android.Widget.Button button)
                {
                    button.PerformClick();
                    return $"tab {button.Text}";
                }
                var item = shell.CurrentItem;
                var section = item == null ? null : ((IShellItemController)item).GetItems().FirstOrDefault(s => Is(s.Title));
                if (section != null)
                {
                    if (section != item.CurrentItem)
                        ((IShellItemController)item).ProposeSection(section, true);
                    return $"tab {section.Title}";
                }
                var content = item?.CurrentItem == null ? null : ((IShellSectionController)item.CurrentItem).GetItems().FirstOrDefault(c => Is(c.Title));
                if (content != null)
                {
                    item.CurrentItem.CurrentItem = content;
                    return $"tab {content.Title}";
                }
                var other = ((IShellController)shell).GetItems().FirstOrDefault(i => Is(i.Title));
                if (other != null)
                {
                    shell.CurrentItem = other;
                    return $"tab {other.Title}";
                }
            }
            else if (root is TabbedPage tabbed && tabbed.Children.FirstOrDefault(c => Is(c.Title)) is Page child)
            {
                tabbed.CurrentPage = child;
                return $"tab {child.Title}";
            }
            return $"no tab '{title}'";
        }

        static Android.Widget.Button FindButton(Android.Views.View view, Func<string, bool> match)
        {
            if (view is Android.Widget.Button button && match(button.Text))
                return button;
            if (view is Android.Views.ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    if (FindButton(group.GetChildAt(i), match) is Android.Widget.Button found)
                        return found;
            return null;
        }

        string Answer(string button)
        {
            bool Is(string b) => string.Equals(b?.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);
            bool Has(string b) => b != null && b.Contains(button.Trim(), StringComparison.OrdinalIgnoreCase);
            OpenAlert alert;
            lock (alerts)
                alert = alerts.LastOrDefault();
            if (alert != null)
            {
                var chosen = alert.Buttons.FirstOrDefault(Is) ?? alert.Buttons.FirstOrDefault(Has);
                if (chosen == null)
                    return $"the alert has no '{button}': {string.Join(" | ", alert.Buttons)}";
                lock (alerts)
                    alerts.Remove(alert);
                alert.Answer(chosen);
                return $"answered {chosen}";
            }
            if (Dialog.Showing.LastOrDefault() is AlertDialog dialog)
            {
                var chosen = dialog.Buttons.Values.FirstOrDefault(b => Is(b.Text)) ?? dialog.Buttons.Values.FirstOrDefault(b => Has(b.Text));
                if (chosen == null)
                    return $"the dialog has no '{button}'";
                chosen.PerformClick();
                return $"answered {chosen.Text}";
            }
            return "no alert is open";
        }

        /// <summary>An incoming Firebase message, handed to the app's messaging service on a worker thread.</summary>
        string Push(string json)
        {
            var bundle = new Bundle();
            bundle.PutString("google.message_id", "0:" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
            bundle.PutString("from", "host");
            using (var document = JsonDocument.Parse(json))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    if (property.Name == "notification" && property.Value.ValueKind == JsonValueKind.Object)
                        foreach (var p in property.Value.EnumerateObject())
                            bundle.PutString("gcm.notification." + p.Name, Text(p.Value));
                    else if (property.Name == "data" && property.Value.ValueKind == JsonValueKind.Object)
                        foreach (var p in property.Value.EnumerateObject())
                            bundle.PutString(p.Name, Text(p.Value));
                    else
                        bundle.PutString(property.Name, Text(property.Value));
                }
            }
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(MessagingService());
            service.OnCreate();
            System.Threading.Tasks.Task.Run(() => service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(bundle))).Wait(CommandTimeout);
            Touch();
            return "push delivered";
        }

        static string Text(JsonElement value) => value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();

        string Open(string which)
        {
            var manager = NotificationManager.FromContext(Android.App.Application.Context);
            var notifications = manager.GetActiveNotifications();
            if (notifications.Length == 0)
                return "no notification";
            var chosen = string.IsNullOrWhiteSpace(which) ? notifications.Last()
                : int.TryParse(which, out int n) && n >= 1 && n <= notifications.Length ? notifications[n - 1]
                : throw new ArgumentException($"no notification {which}");
            if (chosen.Notification.Flags.HasFlag(NotificationFlags.AutoCancel))
                manager.Cancel(chosen.Id);
            chosen.Notification.ContentIntent?.Send();
            return $"opened notification: {chosen.Notification.Extras.GetString(Notification.ExtraTitle)}";
        }
    }
}
