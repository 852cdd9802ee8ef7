// The phone, played on the console: it starts the activity marked MainLauncher in the Android head,
// prints the page on screen as text and reads one command a line (README lists them). It is the
// host's part only; the app does the rest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Host;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DALTAVO.Device
{
    using View = Xamarin.Forms.View;

    public static class ConsoleDevice
    {
        public static void Main()
        {
            Start();
            Console.WriteLine(Render());
            string line;
            while (!AndroidHost.Killed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Execute(line);
                if (!AndroidHost.Killed)
                    Console.WriteLine(Render());
            }
        }

        /// <summary>Starts the app as the launcher does, on this thread, and runs it until it is idle.</summary>
        public static void Start()
        {
            AndroidHost.MainLoop.Attach();
            AndroidHost.Launch(typeof(Droid.MainActivity).Assembly);
            AndroidHost.MainLoop.RunUntilIdle();
        }

        /// <summary>Runs one command, then the app's work until it is idle.</summary>
        public static void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "":
                case "show":
                    break;
                case "tap":
                    Tap(arg);
                    break;
                case "type":
                case "enter":
                    var words = arg.StartsWith("\"") && arg.IndexOf('"', 1) > 0
                        ? new[] { arg.Substring(1, arg.IndexOf('"', 1) - 1), arg.Substring(arg.IndexOf('"', 1) + 1).Trim() }
                        : arg.Split(new[] { ' ' }, 2);
                    var inputs = Find(OnScreen, e => e is InputView || e is SearchBar || e is EntryCell).ToList();
                    var input = words[0].StartsWith("#") && int.TryParse(words[0].Substring(1), out var k) && k >= 1 && k <= inputs.Count
                        ? inputs[k - 1] : inputs.FirstOrDefault(e => Matches(e, words[0]));
                    // The type branch sets the whole text in one SetValue, so TextChanged fires
                    // once with the full string, not once per keystroke as typing on a phone does.
                    if (input == null)
                        Console.WriteLine($"[no input {words[0]}]");
                    else if (parts[0] == "type")
                        input.SetValue(input is SearchBar ? SearchBar.TextProperty : input is EntryCell ? EntryCell.TextProperty : InputView.TextProperty, words.Length > 1 ? words[1] : "");
                    else if (input is SearchBar searchBar)
                        searchBar.OnSearchButtonPressed();
                    else if (input is Entry entered)
                        entered.SendCompleted();
                    break;
                case "pick":
                    var list = Find(OnScreen, e => e is ListView).Cast<ListView>().FirstOrDefault();
                    var rows = Rows(list);
                    if (int.TryParse(arg, out var n) && n >= 1 && n <= rows.Count)
                        Pick(list, rows[n - 1]);
                    else
                        Console.WriteLine($"[no row {arg}]");
                    break;
                case "refresh":
                    var pulled = Find(OnScreen, e => e is ListView l && l.IsPullToRefreshEnabled).Cast<ListView>().FirstOrDefault();
                    if (pulled != null)
                        pulled.SendRefreshing();
                    break;
                case "tab":
                    var tabbed = Visible(Screen.Top).OfType<TabbedPage>().LastOrDefault();
                    if (tabbed != null && int.TryParse(arg, out var t) && t >= 1 && t <= tabbed.Children.Count)
                        tabbed.CurrentPage = tabbed.Children[t - 1];
                    else
                        Console.WriteLine($"[no tab {arg}]");
                    break;
                case "menu":
                    var masterDetail = Visible(Screen.Top).OfType<MasterDetailPage>().LastOrDefault();
                    if (masterDetail != null)
                        masterDetail.IsPresented = true;
                    break;
                case "back":
                    var masterShown = Visible(Screen.Top).OfType<MasterDetailPage>().LastOrDefault(m => m.IsPresented);
                    if (masterShown != null)
                        masterShown.IsPresented = false;
                    else
                        ((FormsAppCompatActivity)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).OnBackPressed();
                    break;
                case "toggle":
                    var switches = Find(OnScreen, e => e is Switch || e is ListView)
                        .SelectMany(e => e is ListView l ? Rows(l).SelectMany(r => Find(r.Cell, x => x is Switch)) : new[] { e }).Cast<Switch>().ToList();
                    if (int.TryParse(arg, out var w) && w >= 1 && w <= switches.Count)
                        switches[w - 1].IsToggled = !switches[w - 1].IsToggled;
                    else
                        Console.WriteLine($"[no switch {arg}]");
                    break;
                case "hold":
                    var held = Find(OnScreen, e => e is ListView).Cast<ListView>().FirstOrDefault();
                    var heldRows = Rows(held);
                    if (int.TryParse(arg, out var h) && h >= 1 && h <= heldRows.Count && heldRows[h - 1].Cell.ContextActions.Count > 0)
                        ContextMenu(OnScreen, heldRows[h - 1].Cell);
                    else
                        Console.WriteLine($"[no row {arg} with actions]");
                    break;
                case "draw":
                    // A stroke through the points "x,y x,y ..." on the signature pad on screen.
                    var pad = Find(OnScreen, e => e.GetType().GetProperty("Points")?.PropertyType == typeof(IEnumerable<Point>)).FirstOrDefault();
                    // Points gets the whole stroke in one assignment rather than point by point
                    // from touch; the coordinates parse with the invariant culture, so "10.5,20"
                    // reads the same under any locale.
                    pad?.GetType().GetProperty("Points").SetValue(pad, arg.Split(' ').Select(p => p.Split(','))
                        .Select(p => new Point(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture))).ToList());
                    break;
                case "gps":
                    var c = arg.Split(' ');
                    Android.Locations.LocationManager.SetPosition(double.Parse(c[0], CultureInfo.InvariantCulture), double.Parse(c[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine($"[unknown command {parts[0]}]");
                    break;
            }
            AndroidHost.MainLoop.RunUntilIdle();
        }

        /// <summary>The pages the user sees, outermost first: the top page and the page shown inside it.</summary>
        static IEnumerable<Page> Visible(Page page)
        {
            while (page != null)
            {
                yield return page;
                switch (page)
                {
                    case NavigationPage navigation: page = navigation.CurrentPage; break;
                    case MasterDetailPage masterDetail: page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail; break;
                    case TabbedPage tabbed: page = tabbed.CurrentPage; break;
                    default: page = null; break;
                }
            }
        }

        static Page OnScreen => Visible(Screen.Top).LastOrDefault();

        public static string Render()
        {
            var sb = new StringBuilder();
            var pages = Visible(Screen.Top).ToList();
            var page = pages.LastOrDefault();
            if (page == null)
                return "(no page)";
            sb.AppendLine($"=== {page.Title ?? page.GetType().Name} ===");
            var tabbed = pages.OfType<TabbedPage>().LastOrDefault();
            if (tabbed != null)
                sb.AppendLine("tabs: " + string.Join("  ", tabbed.Children.Select((p, i) => p == tabbed.CurrentPage ? $"{i + 1}.*{p.Title}*" : $"{i + 1}.{p.Title}")));
            var toolbar = pages.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
                sb.AppendLine("toolbar: " + string.Join(" ", toolbar.Select(i => $"[{i.Text}]")));
            Write(sb, page, Names(page));
            return sb.ToString().TrimEnd();
        }

        static void Write(StringBuilder sb, Element element, Dictionary<Element, string> names)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ContentView || element is Page)
                foreach (var pair in Names(element))
                    names[pair.Key] = pair.Value;
            if (!names.TryGetValue(element, out var name))
                name = element.AutomationId;
            if (name == null && (element is InputView || element is SearchBar || element is EntryCell))
                name = "#" + (Find(OnScreen, e => e is InputView || e is SearchBar || e is EntryCell).ToList().IndexOf(element) + 1);
            switch (element)
            {
                case Label label:
                    var text = Text(label);
                    if (!string.IsNullOrWhiteSpace(text))
                        sb.AppendLine(Tappable(label) ? $"{text} (tap)" : text);
                    return;
                case Button button:
                    sb.AppendLine(button.IsEnabled ? $"[{button.Text}]" : $"[{button.Text}] (disabled)");
                    return;
                case SearchBar search:
                    sb.AppendLine($"search {name} \"{search.Placeholder}\": {search.Text}");
                    return;
                case Entry entry:
                    sb.AppendLine($"entry {name} \"{entry.Placeholder}\": {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    return;
                case Editor editor:
                    sb.AppendLine($"editor {name} \"{editor.Placeholder}\": {editor.Text}");
                    return;
                case EntryCell entryCell:
                    sb.AppendLine($"entry {name} \"{entryCell.Label}\": {entryCell.Text}");
                    return;
                case SwitchCell cell:
                    sb.AppendLine($"switch {cell.Text}: {(cell.On ? "on" : "off")}{(cell.IsEnabled ? "" : " (disabled)")}");
                    return;
                case Switch toggle:
                    sb.AppendLine($"switch {name}: {(toggle.IsToggled ? "on" : "off")}");
                    return;
                case Xamarin.Forms.CheckBox check:
                    sb.AppendLine($"checkbox {name}: {(check.IsChecked ? "on" : "off")}");
                    return;
                case Picker picker:
                    sb.AppendLine($"picker {name} \"{picker.Title}\": {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}");
                    return;
                case DatePicker date:
                    sb.AppendLine($"date {name}: {date.Date:yyyy-MM-dd}");
                    return;
                case TimePicker time:
                    sb.AppendLine($"time {name}: {time.Time:hh\\:mm}");
                    return;
                case WebView web:
                    sb.AppendLine(web.Source is HtmlWebViewSource html ? System.Text.RegularExpressions.Regex.Replace(html.Html ?? "", "<[^>]+>", " ").Trim()
                        : web.Source is UrlWebViewSource url ? url.Url : "");
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                        sb.AppendLine("(loading…)");
                    return;
                case Xamarin.Forms.Maps.Map map:
                    sb.AppendLine(map.VisibleRegion == null ? "map" : $"map at {map.VisibleRegion.Center} ({map.VisibleRegion.Radius.Meters} m)");
                    foreach (var pin in map.Pins)
                        sb.AppendLine($"pin {pin.Label}: {pin.Position}");
                    return;
                case ListView list:
                    var rows = Rows(list);
                    sb.AppendLine(rows.Count == 0 ? "(empty list)" : string.Join(Environment.NewLine, rows.Select((r, i) => $"{i + 1}. {CellText(r.Cell)}")));
                    return;
            }
            // A tappable view with no Button among its direct children is written as one tile line
            // and its contents are not written, though a phone would show them.
            if (element is View view && Tappable(view) && !(element is Layout<View> layout && layout.Children.OfType<Button>().Any()))
            {
                var caption = Caption(view);
                var picture = Picture(view);
                sb.AppendLine($"[{caption}] (tile)" + (picture != null && picture != caption ? " " + picture : ""));
                return;
            }
            foreach (var child in Kids(element))
                Write(sb, child, names);
        }

        /// <summary>A tappable's text; with none, the file name of its picture, or (empty).</summary>
        static string Caption(View view)
        {
            var text = TextIn(view);
            if (!string.IsNullOrWhiteSpace(text))
                return text;
            return Picture(view) ?? (Find(view, e => e is Image).Any() ? "image" : "(empty)");
        }

        /// <summary>The file name of the first picture in a view, or null.</summary>
        static string Picture(View view) =>
            (Find(view, e => e is Image).Cast<Image>().FirstOrDefault()?.Source as FileImageSource)?.File;

        /// <summary>A phone gives no tap to a view that is disabled, or inside a disabled view or cell.</summary>
        static bool Enabled(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && !visual.IsEnabled || element is Cell cell && !cell.IsEnabled)
                    return false;
            return true;
        }

        /// <summary>What an element shows inside it; a table's cells and a cell's view included.</summary>
        static IEnumerable<Element> Kids(Element element)
        {
            switch (element)
            {
                case TableView table: return table.Root.SelectMany(section => section);
                case ViewCell cell: return cell.View == null ? Enumerable.Empty<Element>() : new Element[] { cell.View };
                default: return ((IElementController)element).LogicalChildren;
            }
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Text(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static string TextIn(Element element)
        {
            var texts = new List<string>();
            Collect(element, texts);
            return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        static void Collect(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label)
                texts.Add(Text(label));
            else if (element is Button button)
                texts.Add(button.Text);
            else if (element is Switch toggle)
                texts.Add(toggle.IsToggled ? "on" : "off");
            foreach (var child in Kids(element))
                Collect(child, texts);
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: return string.IsNullOrEmpty(text.Detail) ? text.Text : $"{text.Text} | {text.Detail}";
                case ViewCell viewCell: return TextIn(viewCell.View);
                default: return cell?.BindingContext?.ToString();
            }
        }

        /// <summary>The rows of a list, none when there is no list.</summary>
        static List<(int Group, int Index, Cell Cell)> Rows(ListView list)
        {
            var rows = new List<(int, int, Cell)>();
            if (list == null)
                return rows;
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    for (int i = 0; i < group.Count; i++)
                        rows.Add((g, i, group[i]));
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                    rows.Add((-1, i, items[i]));
            }
            return rows;
        }

        static void Pick(ListView list, (int Group, int Index, Cell Cell) row)
        {
            if (row.Group < 0)
                list.NotifyRowTapped(row.Index, row.Cell);
            else
                list.NotifyRowTapped(row.Group, row.Index, row.Cell);
        }

        /// <summary>
        /// Taps the first toolbar item, button (those of list rows after the page's), tappable label or tile, or list row
        /// whose text contains the given text; "TEXT @N" taps the button TEXT in row N of the list.
        /// </summary>
        static void Tap(string text)
        {
            var at = System.Text.RegularExpressions.Regex.Match(text, @"^(.*\S)\s+@(\d+)$");
            int row = at.Success ? int.Parse(at.Groups[2].Value) : 0;
            text = at.Success ? at.Groups[1].Value : text;
            bool Has(string s) => s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            var item = Visible(Screen.Top).SelectMany(p => p.ToolbarItems).FirstOrDefault(i => Has(i.Text));
            if (item != null && row == 0)
            {
                ((IMenuItemController)item).Activate();
                return;
            }
            var page = OnScreen;
            var lists = Find(page, e => e is ListView).Cast<ListView>().ToList();
            var rowButtons = lists.SelectMany(l => Rows(l).Where((r, i) => row == 0 || i == row - 1).SelectMany(r => Find(r.Cell, e => e is Button b && Has(b.Text))));
            var buttons = (row == 0 ? Find(page, e => e is Button b && Has(b.Text)) : Enumerable.Empty<Element>()).Concat(rowButtons).Cast<Button>().ToList();
            var button = buttons.FirstOrDefault(b => b.Text == text && Enabled(b)) ?? buttons.FirstOrDefault(Enabled) ?? buttons.FirstOrDefault();
            if (button != null)
            {
                // A disabled button gets a console note here, where a phone would just ignore the
                // tap.
                if (Enabled(button))
                    button.SendClicked();
                else
                    Console.WriteLine($"[disabled: {button.Text}]");
                return;
            }
            if (row != 0)
            {
                Console.WriteLine($"[no button {text} in row {row}]");
                return;
            }
            var picker = Find(page, e => e is Picker p && p.IsEnabled && (Has(p.Title) || Matches(p, text))).Cast<Picker>().FirstOrDefault();
            if (picker != null)
            {
                Choose(page, picker);
                return;
            }
            var switchCell = Find(page, e => e is SwitchCell c && c.IsEnabled && Has(c.Text)).Cast<SwitchCell>().FirstOrDefault();
            if (switchCell != null)
            {
                switchCell.On = !switchCell.On;
                return;
            }
            var tappable = Find(page, e => e is View v && Tappable(v) && (Has(Caption(v)) || Matches(v, text))).Cast<View>().LastOrDefault();
            if (tappable != null)
            {
                // Each tap recognizer on the view fires once, whatever its NumberOfTapsRequired,
                // so a handler set for a double tap runs on a single tap command, unlike on a
                // phone.
                if (!Enabled(tappable))
                    Console.WriteLine($"[disabled: {text}]");
                else
                    foreach (var tap in tappable.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(tappable);
                return;
            }
            foreach (ListView list in lists)
            {
                var tapped = Rows(list).FirstOrDefault(r => Has(CellText(r.Cell)));
                if (tapped.Cell != null)
                {
                    Pick(list, tapped);
                    return;
                }
            }
            foreach (TableView table in Find(page, e => e is TableView))
            {
                var cell = table.Root.SelectMany(section => section).FirstOrDefault(c => !(c is SwitchCell) && Has(CellText(c)));
                if (cell != null)
                {
                    ((ITableViewController)table).Model.RowSelected(cell);
                    return;
                }
            }
            Console.WriteLine($"[nothing to tap: {text}]");
        }

        /// <summary>A long press on a row: its context actions come as a dialog; the one answered runs.</summary>
        static async void ContextMenu(Page page, Cell cell)
        {
            // Xamarin.Forms on Android shows a row's context actions in the action bar, not a
            // dialog; here an action sheet asks, and an answer equal to no action's text runs
            // nothing.
            var actions = cell.ContextActions.ToList();
            var chosen = await page.DisplayActionSheet(null, "Cancel", null, actions.Select(a => a.Text).ToArray());
            (actions.FirstOrDefault(a => a.Text == chosen) as IMenuItemController)?.Activate();
        }

        /// <summary>A picker's choices come as a dialog, as on the phone; the answer becomes its selection.</summary>
        static async void Choose(Page page, Picker picker)
        {
            var items = picker.Items.ToArray();
            var index = Array.IndexOf(items, await page.DisplayActionSheet(picker.Title, "Cancel", null, items));
            if (index >= 0)
                picker.SelectedIndex = index;
        }

        static IEnumerable<Element> Find(Element root, Func<Element, bool> match)
        {
            if (root == null || root is VisualElement v && !v.IsVisible)
                yield break;
            if (match(root))
                yield return root;
            foreach (var child in Kids(root))
                foreach (var found in Find(child, match))
                    yield return found;
        }

        /// <summary>An input matches by its x:Name, its AutomationId or its placeholder.</summary>
        static bool Matches(Element input, string key)
        {
            var names = new Dictionary<Element, string>();
            for (var e = input.Parent; e != null; e = e.Parent)
                if (e is ContentView || e is Page)
                    foreach (var pair in Names(e))
                        names[pair.Key] = pair.Value;
            var placeholder = input is SearchBar s ? s.Placeholder : input is EntryCell c ? c.Label : (input as InputView)?.Placeholder;
            return (names.TryGetValue(input, out var name) && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                || string.Equals(input.AutomationId, key, StringComparison.OrdinalIgnoreCase)
                || string.Equals(placeholder, key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>x:Name of the elements a page or view holds: XAML compilation makes a field of each.</summary>
        static Dictionary<Element, string> Names(Element owner)
        {
            var names = new Dictionary<Element, string>();
            for (var type = owner.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element e && !names.ContainsKey(e))
                        names[e] = field.Name;
            return names;
        }
    }
}
