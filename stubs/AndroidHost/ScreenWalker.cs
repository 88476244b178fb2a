using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    /// <summary>One numbered line of the screen and the element (or list item) it stands for.</summary>
    sealed class Line
    {
        public int Number;
        public int Depth;
        public string Kind;
        public string Text = "";
        public string Caption;
        public Element Element;
        public object Item;
        public Element ItemsOwner;
        public Syncfusion.SfChart.XForms.FunnelSeries Series;
        public int ItemIndex = -1;
        public Cell Cell;
        public View ItemView;
        public Line Group;
        public readonly List<string> Parts = new List<string>();
        public readonly List<string> Images = new List<string>();

        public override string ToString()
        {
            var indent = new string(' ', Depth * 2);
            return $"{indent}[{Number}] {Text}";
        }
    }

    /// <summary>
    /// Walks what a page shows, as the platform's renderers would: it creates the renderer an element
    /// has registered, makes list items from their templates, and writes each element as a line.
    /// Runs on the main thread only.
    /// </summary>
    sealed class ScreenWalker
    {
        readonly Func<global::Android.Content.Context> context;
        readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly ConditionalWeakTable<VisualElement, object> noRenderer = new ConditionalWeakTable<VisualElement, object>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        List<Line> lines;
        string lastLabel;

        public ScreenWalker(Func<global::Android.Content.Context> context)
        {
            this.context = context;
        }

        /// <summary>How many renderers have been made so far.</summary>
        public int RenderersMade { get; private set; }

        public IVisualElementRenderer RendererOf(VisualElement element) =>
            element != null && renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>Creates the renderer the app registered for the element's type, once.</summary>
        public IVisualElementRenderer EnsureRenderer(VisualElement element)
        {
            if (renderers.TryGetValue(element, out var existing))
                return existing;
            if (noRenderer.TryGetValue(element, out _))
                return null;
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                noRenderer.Add(element, null);
                return null;
            }
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context());
            renderers.Add(element, renderer);
            renderer.SetElement(element);
            RenderersMade++;
            return renderer;
        }

        public List<Line> Walk(Page page)
        {
            lines = new List<Line>();
            lastLabel = null;
            EnsureRenderer(page);
            foreach (var item in page.ToolbarItems)
                Add(new Line { Kind = "toolbar", Text = $"[toolbar] {item.Text}", Caption = item.Text, Element = item }, null);
            Visit(page, null, 0);
            for (int i = 0; i < lines.Count; i++)
                lines[i].Number = i + 1;
            foreach (var line in lines.Where(l => l.Kind == "tap" || l.Kind == "item" || l.Kind == "group"))
                line.Text += Summary(line);
            return lines;
        }

        static string Summary(Line group)
        {
            if (group.Parts.Count > 0)
                return string.Join(" | ", group.Parts);
            if (group.Images.Count > 0)
                return "(" + string.Join(", ", group.Images) + ")";
            return "";
        }

        Line Add(Line line, Line group)
        {
            line.Group = group;
            lines.Add(line);
            lastLabel = null;
            return line;
        }

        void Fold(string text, Line group)
        {
            for (var g = group; g != null; g = g.Group)
                if (g.Kind == "tap" || g.Kind == "item" || g.Kind == "group")
                    g.Parts.Add(text);
        }

        void FoldImage(string name, Line group)
        {
            for (var g = group; g != null; g = g.Group)
                if (g.Kind == "tap" || g.Kind == "item" || g.Kind == "group")
                    g.Images.Add(name);
        }

        static bool HasTap(Element e) =>
            e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Named(string caption) => string.IsNullOrWhiteSpace(caption) ? "" : caption + ": ";

        static string Disabled(VisualElement e) => e.IsEnabled ? "" : " (disabled)";

        internal static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        internal static string ImageName(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source != null ? "image" : null;

        void Visit(Element e, Line group, int depth)
        {
            if (e is VisualElement ve)
            {
                if (!ve.IsVisible)
                    return;
                EnsureRenderer(ve);
            }

            switch (e)
            {
                case Label label:
                {
                    var text = LabelText(label);
                    if (string.IsNullOrWhiteSpace(text))
                        return;
                    text = text.Trim();
                    if (HasTap(label))
                    {
                        var tap = Add(new Line { Kind = "tap", Text = "[tap] ", Element = label, Depth = depth }, group);
                        tap.Parts.Add(text);
                        Fold(text, group);
                    }
                    else if (group != null)
                        Fold(text, group);
                    else
                        Add(new Line { Kind = "label", Text = text, Caption = text, Element = label, Depth = depth }, group);
                    // A field right after a label is named by it.
                    lastLabel = text;
                    return;
                }
                case Button button:
                {
                    var caption = !string.IsNullOrEmpty(button.Text) ? button.Text : ImageName(button.ImageSource) ?? UnderButton(button);
                    Add(new Line { Kind = "button", Text = $"[button] {caption}{Disabled(button)}", Caption = caption, Element = button, Depth = depth }, group);
                    return;
                }
                case ImageButton imageButton:
                {
                    var name = ImageName(imageButton.Source) ?? "";
                    Add(new Line { Kind = "imagebutton", Text = $"[image button] {name}{Disabled(imageButton)}", Caption = name, Element = imageButton, Depth = depth }, group);
                    return;
                }
                case Entry entry:
                {
                    var caption = string.IsNullOrEmpty(entry.Placeholder) ? lastLabel : entry.Placeholder;
                    var text = entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text;
                    Add(new Line { Kind = "entry", Text = $"[entry] {Named(caption)}\"{text}\"{Disabled(entry)}", Caption = caption, Element = entry, Depth = depth }, group);
                    return;
                }
                case Editor editor:
                {
                    var caption = string.IsNullOrEmpty(editor.Placeholder) ? lastLabel : editor.Placeholder;
                    Add(new Line { Kind = "editor", Text = $"[editor] {Named(caption)}\"{editor.Text}\"{Disabled(editor)}", Caption = caption, Element = editor, Depth = depth }, group);
                    return;
                }
                case SearchBar search:
                    Add(new Line { Kind = "search", Text = $"[search] {Named(search.Placeholder)}\"{search.Text}\"", Caption = search.Placeholder ?? lastLabel, Element = search, Depth = depth }, group);
                    return;
                case Switch toggle:
                {
                    var caption = NearLabel(toggle) ?? lastLabel;
                    Add(new Line { Kind = "switch", Text = $"[switch] {Named(caption)}{(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}", Caption = caption, Element = toggle, Depth = depth }, group);
                    return;
                }
                case CheckBox check:
                {
                    var caption = NearLabel(check) ?? lastLabel;
                    Add(new Line { Kind = "checkbox", Text = $"[checkbox] {Named(caption)}{(check.IsChecked ? "[x]" : "[ ]")}{Disabled(check)}", Caption = caption, Element = check, Depth = depth }, group);
                    return;
                }
                case Syncfusion.XForms.Buttons.SfCheckBox sfCheck:
                {
                    var caption = string.IsNullOrEmpty(sfCheck.Text) ? NearLabel(sfCheck) ?? lastLabel : sfCheck.Text;
                    Add(new Line { Kind = "checkbox", Text = $"[checkbox] {Named(caption)}{(sfCheck.IsChecked ? "[x]" : "[ ]")}{Disabled(sfCheck)}", Caption = caption, Element = sfCheck, Depth = depth }, group);
                    return;
                }
                case RadioButton radio:
                {
                    var caption = radio.Content as string ?? NearLabel(radio) ?? radio.Value?.ToString();
                    Add(new Line { Kind = "radio", Text = $"[radio] {Named(caption)}{(radio.IsChecked ? "(•)" : "( )")}{Disabled(radio)}", Caption = caption, Element = radio, Depth = depth }, group);
                    return;
                }
                case Picker picker:
                {
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    var caption = string.IsNullOrEmpty(picker.Title) ? lastLabel : picker.Title;
                    Add(new Line { Kind = "picker", Text = $"[picker] {Named(caption)}\"{selected}\" ({picker.Items.Count} options){Disabled(picker)}", Caption = caption, Element = picker, Depth = depth }, group);
                    return;
                }
                case DatePicker date:
                    Add(new Line { Kind = "date", Text = $"[date] {Named(lastLabel)}{date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "dd/MM/yyyy" : date.Format)}{Disabled(date)}", Caption = lastLabel, Element = date, Depth = depth }, group);
                    return;
                case TimePicker time:
                    Add(new Line { Kind = "time", Text = $"[time] {Named(lastLabel)}{DateTime.Today.Add(time.Time):HH:mm}{Disabled(time)}", Caption = lastLabel, Element = time, Depth = depth }, group);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Add(new Line { Kind = "loading", Text = "[loading]", Element = indicator, Depth = depth }, group);
                    return;
                case WebView web:
                    Add(new Line { Kind = "web", Text = $"[web] {(web.Source as UrlWebViewSource)?.Url ?? HtmlText(web.Source as HtmlWebViewSource)}", Element = web, Depth = depth }, group);
                    return;
                case Image image:
                {
                    var name = ImageName(image.Source);
                    if (HasTap(image))
                    {
                        var tap = Add(new Line { Kind = "tap", Text = "[tap] ", Element = image, Depth = depth }, group);
                        if (name != null)
                            tap.Images.Add(name);
                    }
                    else if (name != null)
                        FoldImage(name, group);
                    return;
                }
                case ListView list:
                    VisitListView(list, group, depth);
                    return;
                case ItemsView items:
                    VisitItemsView(items, group, depth);
                    return;
                case Syncfusion.SfChart.XForms.SfChart chart:
                    VisitChart(chart, group, depth);
                    return;
            }

            if (!(e is Page) && HasTap(e))
            {
                group = Add(new Line { Kind = "tap", Text = "[tap] ", Element = e, Depth = depth }, group);
                depth++;
            }

            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Visit(child, group, depth);
        }

        /// <summary>The text a page of HTML shows, without its tags.</summary>
        static string HtmlText(HtmlWebViewSource html)
        {
            if (string.IsNullOrWhiteSpace(html?.Html))
                return "(html)";
            var text = System.Text.RegularExpressions.Regex.Replace(html.Html, "<[^>]*>", " ");
            return System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(text), @"\s+", " ").Trim();
        }

        /// <summary>
        /// What a button without text shows through: a clear button laid over other views in the
        /// same grid cell is seen as their texts (else their images).
        /// </summary>
        static string UnderButton(Button button)
        {
            if (!(button.Parent is Grid grid))
                return null;
            var texts = new List<string>();
            var images = new List<string>();
            void Collect(Element e)
            {
                if (e is VisualElement ve && !ve.IsVisible)
                    return;
                if (e is Label l && !string.IsNullOrWhiteSpace(LabelText(l)))
                    texts.Add(LabelText(l).Trim());
                else if (e is Image i && ImageName(i.Source) is string name)
                    images.Add(name);
                foreach (var child in ((IElementController)e).LogicalChildren)
                    Collect(child);
            }
            foreach (var view in grid.Children.Where(v => v != button && Grid.GetRow(v) == Grid.GetRow(button) && Grid.GetColumn(v) == Grid.GetColumn(button)))
                Collect(view);
            return texts.Count > 0 ? string.Join(" ", texts) : images.Count > 0 ? string.Join(" ", images) : null;
        }

        /// <summary>The text of the label beside the control in its layout (before it, else after it).</summary>
        static string NearLabel(View view)
        {
            if (!(view.Parent is Element parent))
                return null;
            var siblings = ((IElementController)parent).LogicalChildren.ToList();
            int at = siblings.IndexOf(view);
            for (int i = at - 1; i >= 0; i--)
                if (siblings[i] is Label l && l.IsVisible && !string.IsNullOrWhiteSpace(LabelText(l)))
                    return LabelText(l).Trim();
            for (int i = at + 1; i < siblings.Count; i++)
                if (siblings[i] is Label l && l.IsVisible && !string.IsNullOrWhiteSpace(LabelText(l)))
                    return LabelText(l).Trim();
            return null;
        }

        void VisitListView(ListView list, Line group, int depth)
        {
            var templated = list.TemplatedItems;
            Add(new Line { Kind = "list", Text = $"list ({templated.Count} items){(list.IsRefreshing ? " refreshing" : "")}:", Element = list, Depth = depth }, group);
            if (list.HeaderElement != null)
                Visit(list.HeaderElement, group, depth + 1);
            for (int i = 0; i < templated.Count; i++)
            {
                var cell = templated[i];
                var line = Add(new Line { Kind = "item", Element = list, ItemsOwner = list, Item = cell.BindingContext, ItemIndex = i, Cell = cell, Depth = depth + 1 }, group);
                line.Text = ReferenceEquals(list.SelectedItem, cell.BindingContext) && list.SelectedItem != null ? "[item*] " : "[item] ";
                switch (cell)
                {
                    case ViewCell viewCell when viewCell.View != null:
                        Visit(viewCell.View, line, depth + 2);
                        break;
                    case TextCell textCell:
                        line.Parts.Add(textCell.Text);
                        if (!string.IsNullOrEmpty(textCell.Detail))
                            line.Parts.Add(textCell.Detail);
                        break;
                    case SwitchCell switchCell:
                        line.Parts.Add($"{switchCell.Text}: {(switchCell.On ? "on" : "off")}");
                        break;
                    case EntryCell entryCell:
                        line.Parts.Add($"{entryCell.Label}: \"{entryCell.Text}\"");
                        break;
                }
            }
            if (list.FooterElement != null)
                Visit(list.FooterElement, group, depth + 1);
        }

        /// <summary>A chart's points, one line each with the label drawn on it (else its x value); `select N` taps one.</summary>
        void VisitChart(Syncfusion.SfChart.XForms.SfChart chart, Line group, int depth)
        {
            foreach (var series in chart.Series.OfType<Syncfusion.SfChart.XForms.FunnelSeries>())
            {
                var points = series.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                Add(new Line { Kind = "list", Text = $"chart ({points.Count} points):", Element = chart, Depth = depth }, group);
                for (int i = 0; i < points.Count; i++)
                {
                    var label = series.DataMarkerLabels.FirstOrDefault(l => ReferenceEquals(l.Data, points[i]))?.Label
                        ?? points[i]?.GetType().GetProperty(series.XBindingPath ?? "")?.GetValue(points[i])?.ToString() ?? "";
                    var line = Add(new Line { Kind = "item", Text = series.SelectedDataPointIndex == i ? "[point*] " : "[point] ", Element = chart, ItemsOwner = chart, Series = series, Item = points[i], ItemIndex = i, Depth = depth + 1 }, group);
                    line.Parts.Add(label);
                }
            }
        }

        void VisitItemsView(ItemsView items, Line group, int depth)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var structured = items as StructuredItemsView;
            bool grouped = items is GroupableItemsView groupable && groupable.IsGrouped;
            var views = itemViews.GetValue(items, _ => new Dictionary<object, View>(ItemComparer.Instance));
            var seen = new HashSet<object>(ItemComparer.Instance);

            int count = grouped ? source.Sum(g => (g as IEnumerable)?.Cast<object>().Count() ?? 0) : source.Count;
            string kind = items is Xamarin.Forms.CarouselView carousel ? $"carousel (item {carousel.Position + 1} of {count})" : $"list ({count} items)";
            Add(new Line { Kind = "list", Text = kind + ":", Element = items, Depth = depth }, group);

            if (structured != null)
                VisitHeaderFooter(items, structured.Header, structured.HeaderTemplate, views, seen, group, depth + 1);

            if (count == 0)
            {
                if (items.EmptyView is View emptyView)
                {
                    if (emptyView.Parent == null)
                        items.AddLogicalChild(emptyView);
                    Visit(emptyView, group, depth + 1);
                }
                else if (items.EmptyViewTemplate != null)
                {
                    var emptyView2 = ItemView(items, items.EmptyViewTemplate, items.BindingContext ?? items, views, seen);
                    if (emptyView2 != null)
                        Visit(emptyView2, group, depth + 1);
                }
                else if (items.EmptyView != null)
                    Add(new Line { Kind = "label", Text = items.EmptyView.ToString(), Caption = items.EmptyView.ToString(), Element = items, Depth = depth + 1 }, group);
            }
            else if (grouped)
            {
                var groupable2 = (GroupableItemsView)items;
                int index = 0;
                foreach (var g in source)
                {
                    if (groupable2.GroupHeaderTemplate != null)
                    {
                        var header = Add(new Line { Kind = "group", Text = "[group] ", Element = items, Item = g, Depth = depth + 1 }, group);
                        var headerView = ItemView(items, groupable2.GroupHeaderTemplate, g, views, seen);
                        header.ItemView = headerView;
                        if (headerView != null)
                            Visit(headerView, header, depth + 2);
                    }
                    foreach (var item in (g as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        VisitItem(items, item, index++, views, seen, group, depth + 1);
                }
            }
            else
            {
                for (int i = 0; i < source.Count; i++)
                    VisitItem(items, source[i], i, views, seen, group, depth + 1);
            }

            if (structured != null)
                VisitHeaderFooter(items, structured.Footer, structured.FooterTemplate, views, seen, group, depth + 1);

            foreach (var gone in views.Keys.Where(k => !seen.Contains(k)).ToList())
            {
                items.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
        }

        void VisitHeaderFooter(ItemsView items, object content, DataTemplate template, Dictionary<object, View> views, HashSet<object> seen, Line group, int depth)
        {
            if (content is View view)
            {
                if (view.Parent == null)
                    items.AddLogicalChild(view);
                Visit(view, group, depth);
            }
            else if (template != null && content != null && ItemView(items, template, content, views, seen) is View made)
                Visit(made, group, depth);
            else if (content is string text)
                Add(new Line { Kind = "label", Text = text, Caption = text, Element = items, Depth = depth }, group);
        }

        void VisitItem(ItemsView items, object item, int index, Dictionary<object, View> views, HashSet<object> seen, Line group, int depth)
        {
            bool selected = items is SelectableItemsView selectable && item != null
                && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true);
            var line = Add(new Line { Kind = "item", Text = selected ? "[item*] " : "[item] ", Element = items, ItemsOwner = items, Item = item, ItemIndex = index, Depth = depth }, group);
            if (items.ItemTemplate == null)
            {
                line.Parts.Add(item?.ToString() ?? "");
                return;
            }
            var view = ItemView(items, items.ItemTemplate, item, views, seen);
            if (view != null)
            {
                line.ItemView = view;
                Visit(view, line, depth + 1);
            }
        }

        /// <summary>The view made from the template for the item, kept while the item stays in the list.</summary>
        View ItemView(ItemsView items, DataTemplate template, object item, Dictionary<object, View> views, HashSet<object> seen)
        {
            var key = item ?? template;
            seen.Add(key);
            if (views.TryGetValue(key, out var view))
                return view;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, items);
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                return null;
            view.BindingContext = item;
            items.AddLogicalChild(view);
            views[key] = view;
            return view;
        }

        sealed class ItemComparer : IEqualityComparer<object>
        {
            public static readonly ItemComparer Instance = new ItemComparer();

            static bool ByValue(object o) => o is string || o.GetType().IsPrimitive || o.GetType().IsEnum;

            public new bool Equals(object x, object y) =>
                x != null && y != null && ByValue(x) ? x.Equals(y) : ReferenceEquals(x, y);

            public int GetHashCode(object obj) => ByValue(obj) ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
        }
    }
}
