// Stand-in for the phone: does Android's part of the start (MainApplication.OnCreate, then MainActivity's
// create and resume), shows what is on top as text lines (an alert, the top popup, the top modal page,
// the navigation's top page, the Shell's tabs) and plays the user's touch: tap, hold, type, pick, back, wait.
// The console program (Program) and the tests drive it the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Runtime;
using Lanveria.Forms.Droid;
using Lanveria.Forms.Droid.Services;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace LanveriaDevice
{
    public class Phone
    {
        private MainActivity _activity;
        private bool _process;
        private AlertArguments _alert;
        private List<Page> _shown = new List<Page>();
        private readonly List<IVisualElementRenderer> _renderers = new List<IVisualElementRenderer>();
        private readonly Dictionary<object, Element> _cells = new Dictionary<object, Element>(ReferenceEqualityComparer.Instance);
        private readonly object _lock = new object();

        /// <summary>
        /// Android's part of the start: the app's folders, MainApplication.OnCreate (unless a push already
        /// started the process), then the activity created for the intent (the launcher's when none: a share
        /// from another app or a notification's tap hands its own) and resumed. A single-top intent goes to the
        /// running activity instead (paused, its OnNewIntent, resumed); the others make a new activity in the process.
        /// </summary>
        public void Start(Android.Content.Intent intent = null)
        {
            StartProcess();
            intent = intent ?? Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
            if (_activity != null && !_activity.IsFinishing && intent.Flags.HasFlag(Android.Content.ActivityFlags.SingleTop))
            {
                _activity.PerformPause();
                _activity.PerformNewIntent(intent);
            }
            else
            {
                _activity = new MainActivity { Intent = intent };
                _activity.PerformCreate(null);
            }
            _activity.PerformResume();
            Settle();
        }

        private void StartProcess()
        {
            if (_process)
            {
                return;
            }
            _process = true;
            ClearProcessState();
            var home = Environment.GetEnvironmentVariable("HOME");
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Directory.CreateDirectory(Path.Combine(home, ".config"));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _alert = args);

            new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        }

        /// <summary>Firebase delivers a push message (its data) to the app's messaging service, starting the app's process first when it is not running.</summary>
        public void Push(IDictionary<string, string> data)
        {
            StartProcess();
            new LanveriaGcmListenerService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
        }

        /// <summary>The user taps the shown notification with that title: its intent starts the activity (the process first when not running).</summary>
        public void TapNotification(string title)
        {
            Start(AndroidX.Core.App.NotificationManagerCompat.Shown.Values.Last(n => n.Title == title).ContentIntent.Intent);
        }

        /// <summary>The process ends: the activity pauses and goes, the app stops, and the static state a new process would not have is cleared.</summary>
        public void Stop()
        {
            _activity?.PerformPause();
            _activity?.PerformDestroy();
            // the process's timers end with it: the security manager's background sign-in (20 s after a sign-in by PIN)
            // would otherwise sign the next process's user in under this one's context and send that app home again
            if (_process && Ioc.Get<Lanveria.Mobile.Mothership.Application.SecurityManager>() is Lanveria.Mobile.Mothership.Application.LanveriaSecurityManager security)
            {
                foreach (var field in security.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(CancellationTokenSource)))
                {
                    (field.GetValue(security) as CancellationTokenSource)?.Cancel();
                }
            }
            OSAppSetup.Stop();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            ClearProcessState();
            _process = false;
            _activity = null;
        }

        /// <summary>The static state that a new process would not have: popups, the container, the review ask, the start-up navigation's state, the dependency services, files queued for the pickers, the log files' paths (taken under the last process's HOME).</summary>
        private static void ClearProcessState()
        {
            Android.App.Activity.PickQueue.Clear();
            CrossMedia.Queued.Clear();
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync(false).Wait();
            }
            Ioc.ClearDown();
            Lanveria.Forms.Services.ReviewAppService.ShowReview = false;
            foreach (var field in typeof(Lanveria.Forms.Services.StartupNavigationService).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            foreach (var field in typeof(Lanveria.Mobile.Droid.Infrastructure.AndroidFileSystem).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, null);
            }
            // the dependency services are found again among the assemblies this "process" has loaded (the app's among them)
            typeof(DependencyService).GetField("s_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        /// <summary>Runs one command and answers what the screen then shows, after a line "[?] ..." when the command found nothing to act on.</summary>
        public string Run(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string miss = null;
            // the touch is played on the main thread: what it starts and awaits goes on there
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            switch (parts[0])
            {
                case "tap":
                    miss = Tap(rest);
                    break;
                case "type":
                    miss = Type(rest);
                    break;
                case "hold":
                    miss = Hold(rest);
                    break;
                case "scroll":
                    miss = Scroll();
                    break;
                case "pick":
                    if (Xamarin.Essentials.Contacts.GetAllAsync().Result.Any(c => c.Id == rest || c.DisplayName == rest))
                    {
                        // a contact of the address book: the contact picker hands it back
                        Xamarin.Essentials.Contacts.Queued.Enqueue(rest);
                        break;
                    }
                    var path = Path.GetFullPath(rest);
                    Android.App.Activity.PickQueue.Enqueue(path);
                    CrossMedia.Queued.Enqueue(path);
                    break;
                case "back":
                    Back();
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "":
                    break;
                default:
                    miss = $"command {parts[0]}";
                    break;
            }
            SynchronizationContext.SetSynchronizationContext(context);
            Settle();
            var screen = Screen();
            return miss == null ? screen : $"[?] {miss}\n{screen}";
        }

        /// <summary>The screen as text: each layer on top first, with its title line and one line per visible element.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            foreach (var line in Compose())
            {
                text.AppendLine(line.Text);
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>Waits until the screen stays the same for half a second (at most ten seconds).</summary>
        private void Settle()
        {
            var last = "";
            var same = 0;
            for (var i = 0; i < 100 && same < 4; i++)
            {
                Thread.Sleep(125);
                string now;
                try
                {
                    now = Screen();
                }
                catch (Exception)
                {
                    now = "";
                }
                same = now == last ? same + 1 : 0;
                last = now;
            }
        }

        private string Tap(string text)
        {
            return Touch("tap", text, l => l.Tap);
        }

        /// <summary>A long press on the item that shows the text.</summary>
        private string Hold(string text)
        {
            return Touch("hold", text, l => l.Hold);
        }

        /// <summary>Runs the touch of the line whose key is the text, or else contains it.</summary>
        private string Touch(string command, string text, Func<Line, Action> touchOf)
        {
            var lines = TopLayer().Where(l => touchOf(l) != null).ToList();
            var line = lines.FirstOrDefault(l => string.Equals(l.Key, text, StringComparison.OrdinalIgnoreCase))
                ?? lines.FirstOrDefault(l => l.Key != null && l.Key.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (line == null)
            {
                return $"{command} {text}";
            }
            touchOf(line)();
            return null;
        }

        /// <summary>The user scrolls the lists on top to their far end: a list that asks for more items near there is told so.</summary>
        private string Scroll()
        {
            var lists = new List<ItemsView>();
            var page = Layers().FirstOrDefault();
            if (page != null)
            {
                FindLists(page, lists);
            }
            foreach (var list in lists)
            {
                list.SendRemainingItemsThresholdReached();
            }
            return lists.Count == 0 ? "scroll" : null;
        }

        private static void FindLists(Element element, List<ItemsView> lists)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is ItemsView items && items.RemainingItemsThreshold >= 0)
            {
                lists.Add(items);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                FindLists(child, lists);
            }
        }

        private string Type(string rest)
        {
            var fields = TopLayer().Where(l => l.Type != null).ToList();
            Line field = null;
            string key = null;
            foreach (var line in fields)
            {
                foreach (var name in line.Names.Where(n => !string.IsNullOrEmpty(n)))
                {
                    var fits = rest.StartsWith(name, StringComparison.OrdinalIgnoreCase) && (rest.Length == name.Length || rest[name.Length] == ' ');
                    if (fits && (key == null || name.Length > key.Length))
                    {
                        field = line;
                        key = name;
                    }
                }
            }
            if (field == null)
            {
                return $"field {rest.Split(' ')[0]}";
            }
            field.Type(rest.Substring(key.Length).Trim());
            return null;
        }

        /// <summary>The lines of the layer on top: what covers the rest takes the touch.</summary>
        private List<Line> TopLayer()
        {
            var lines = Compose();
            return lines.Where(l => l.Layer == lines.FirstOrDefault()?.Layer).ToList();
        }

        private void Back()
        {
            var alert = _alert;
            if (alert != null)
            {
                _alert = null;
                alert.SetResult(false);
                return;
            }
            _activity.OnBackPressed();
        }

        private class Line
        {
            public string Text;
            public string Key;
            public Action Tap;
            public Action Hold;
            public Action<string> Type;
            public string[] Names = new string[0];
            public int Layer;
        }

        /// <summary>What is on top, in order: the top popup, the top modal page, the navigation's top page.</summary>
        private List<Page> Layers()
        {
            var layers = new List<Page>();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                layers.Add(popup);
            }
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return layers;
            }
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                layers.Add(Top(modal));
            }
            layers.Add(Top(main));
            return layers;
        }

        private static Page Top(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    return shell.CurrentPage ?? shell;
                case NavigationPage navigation:
                    return navigation.CurrentPage == null ? navigation : Top(navigation.CurrentPage);
                case FlyoutPage flyout:
                    return Top(flyout.Detail);
                case TabbedPage tabs:
                    return tabs.CurrentPage == null ? tabs : Top(tabs.CurrentPage);
                default:
                    return page;
            }
        }

        private List<Line> Compose()
        {
            lock (_lock)
            {
                var lines = new List<Line>();
                var alert = _alert;
                if (alert != null)
                {
                    lines.Add(new Line { Text = $"== alert: {alert.Title}" });
                    lines.Add(new Line { Text = $"label: {alert.Message}", Key = alert.Message });
                    if (alert.Accept != null)
                    {
                        lines.Add(new Line { Text = $"button: {alert.Accept}", Key = alert.Accept, Tap = () => { _alert = null; alert.SetResult(true); } });
                    }
                    lines.Add(new Line { Text = $"button: {alert.Cancel}", Key = alert.Cancel, Tap = () => { _alert = null; alert.SetResult(false); } });
                }

                var layers = Layers();
                var changed = !layers.SequenceEqual(_shown);
                if (changed)
                {
                    Appear(_shown, layers);
                    _shown = layers;
                    _cells.Clear();
                    _renderers.Clear();
                }
                var visited = new List<VisualElement>();
                foreach (var page in layers)
                {
                    var layer = lines.Count;
                    lines.Add(new Line { Text = $"== {page.GetType().Name}: {page.Title}" });
                    var names = Names(page);
                    Walk(page, names, lines, visited, null);
                    foreach (var item in page.ToolbarItems)
                    {
                        var toolbarItem = item;
                        lines.Add(new Line { Text = $"toolbar: {item.Text}", Key = item.Text, Tap = () => ((IMenuItemController)toolbarItem).Activate() });
                    }
                    foreach (var line in lines.Skip(layer))
                    {
                        line.Layer = layer;
                    }
                }
                var shell = Application.Current?.MainPage as Shell;
                if (shell?.CurrentItem != null && layers.Count > 0 && Shell.GetTabBarIsVisible(layers.Last()))
                {
                    foreach (var section in shell.CurrentItem.Items)
                    {
                        var tab = section;
                        var mark = shell.CurrentItem.CurrentItem == section ? " *" : "";
                        lines.Add(new Line { Text = $"tab: {section.Title}{mark}", Key = section.Title, Tap = () => shell.CurrentItem.CurrentItem = tab, Layer = lines.Last().Layer });
                    }
                }
                if (changed)
                {
                    ShowOnDevice(visited);
                }
                return lines;
            }
        }

        /// <summary>As Android's platform does when the page on top changes (a navigation push or pop, a modal over the main page or taken away): the page that went away or was covered disappears, the new or uncovered one appears (a page that has appeared already, as Shell's pages and popups do themselves, is left).</summary>
        private static void Appear(List<Page> before, List<Page> after)
        {
            var gone = Showing(before).Except(Showing(after)).ToList();
            var come = Showing(after).Except(Showing(before)).ToList();
            // outside the screen's lock, as the platform's own turn
            System.Threading.Tasks.Task.Run(() =>
            {
                gone.ForEach(page => page.SendDisappearing());
                come.ForEach(page => page.SendAppearing());
            });
        }

        /// <summary>The layers less the main page when a modal page covers it (a popup leaves it showing).</summary>
        private static List<Page> Showing(List<Page> layers)
        {
            return layers.Where((page, i) => i < layers.Count - 1 || !layers.Take(i).Any(over => !(over is Rg.Plugins.Popup.Pages.PopupPage))).ToList();
        }

        /// <summary>As a device does when a page is shown: a renderer for each element that has one registered, and the pages marked as on the platform.</summary>
        private void ShowOnDevice(List<VisualElement> elements)
        {
            foreach (var element in elements)
            {
                try
                {
                    var renderer = RendererFactory.CreateFor(element);
                    if (renderer != null)
                    {
                        _renderers.Add(renderer);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[renderer] {element.GetType().Name}: {e.Message}");
                }
            }
            var platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var page in _shown)
            {
                platformEnabled?.SetValue(page, true);
            }
        }

        /// <summary>The page's x:Name fields (found by reflection), by the element they hold.</summary>
        private static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>(ReferenceEqualityComparer.Instance);
            for (var type = page.GetType(); type != null && type.Assembly != typeof(Page).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element element && element != page && !names.ContainsKey(element))
                    {
                        names[element] = field.Name;
                    }
                }
            }
            return names;
        }

        private void Walk(Element element, Dictionary<Element, string> names, List<Line> lines, List<VisualElement> visited, string inherited)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                {
                    return;
                }
                visited.Add(visual);
            }
            var name = names.TryGetValue(element, out var own) ? own : inherited;
            if (own == null && element is Lanveria.XamarinForms.Controls.FieldControl field && !string.IsNullOrEmpty(field.PlaceholderText))
            {
                // A form field is known by the caption shown above it.
                name = field.PlaceholderText;
            }
            var off = Enabled(element) ? "" : " (disabled)";
            switch (element)
            {
                case Entry readOnly when readOnly.InputTransparent && TapOf(readOnly) != null:
                    // A read-only field lets the touch through to the tap of the control around it.
                    var passed = Field("entry", name, readOnly.Placeholder, readOnly.Text, null);
                    (passed.Key, passed.Tap) = (name, TapOf(readOnly));
                    lines.Add(passed);
                    return;
                case Label label:
                    var text = Readable(label.FormattedText?.ToString() ?? label.Text, name);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var tap = TapOf(label);
                        lines.Add(new Line { Text = $"label: {text}{(tap == null ? "" : off)}", Key = text, Tap = tap });
                    }
                    return;
                case Button button:
                    var caption = string.IsNullOrWhiteSpace(button.Text) ? name ?? Icon(button.ImageSource) : Readable(button.Text, own == null && name != null ? $"{name} {Readable(button.Text, null)}" : name);
                    lines.Add(new Line { Text = $"button: {caption}{off}", Key = caption, Tap = () => { if (Enabled(button)) { button.SendClicked(); } } });
                    return;
                case ImageButton imageButton:
                    var key = name ?? Icon(imageButton.Source);
                    lines.Add(new Line { Text = $"button: {key}{off}", Key = key, Tap = () => { if (Enabled(imageButton)) { imageButton.SendClicked(); } } });
                    return;
                case Entry entry:
                    lines.Add(Field("entry", name, entry.Placeholder, entry.Text, value => entry.Text = value));
                    return;
                case Editor editor:
                    lines.Add(Field("editor", name, editor.Placeholder, editor.Text, value => editor.Text = value));
                    return;
                case SearchBar search:
                    lines.Add(Field("search", name, search.Placeholder, search.Text, value => search.Text = value));
                    return;
                case DatePicker date:
                    var dates = lines.Count(l => l.Text.StartsWith("date"));
                    lines.Add(Field("date", name ?? $"date{dates + 1}", null, date.Date.ToString("yyyy-MM-dd"), value => date.Date = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture)));
                    return;
                case Switch toggle:
                    lines.Add(new Line { Text = $"switch {name}: {(toggle.IsToggled ? "on" : "off")}", Key = name, Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case Slider slider:
                    lines.Add(Field("slider", name, null, slider.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), value => slider.Value = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)));
                    return;
                case Image image when image.GestureRecognizers.Count > 0 || image.Parent is Frame frame && frame.GestureRecognizers.Count > 0:
                    var tapImage = TapOf(image);
                    lines.Add(new Line { Text = $"image: {name ?? "image"}", Key = name ?? "image", Tap = tapImage });
                    return;
                case CheckBox check:
                    lines.Add(new Line { Text = $"check {name}: {(check.IsChecked ? "on" : "off")}", Key = name, Tap = () => check.IsChecked = !check.IsChecked });
                    return;
                case Picker picker:
                    var line = Field("picker", name, picker.Title, picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "", value => picker.SelectedIndex = picker.Items.IndexOf(value));
                    line.Text += $" [{string.Join(", ", picker.Items)}]";
                    lines.Add(line);
                    return;
                case ListView list:
                    WalkItems(list, list.ItemsSource, list.IsGroupingEnabled, list.ItemTemplate, list.GroupHeaderTemplate, list.Header, list.Footer, names, lines, visited);
                    return;
                case ItemsView items:
                    var grouped = items is GroupableItemsView groupable && groupable.IsGrouped;
                    var header = (items as StructuredItemsView)?.Header;
                    var footer = (items as StructuredItemsView)?.Footer;
                    var groupTemplate = (items as GroupableItemsView)?.GroupHeaderTemplate;
                    var any = items.ItemsSource?.Cast<object>().Any() == true;
                    WalkItems(items, items.ItemsSource, grouped, items.ItemTemplate, groupTemplate, header, any ? footer : items.EmptyView ?? footer, names, lines, visited);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, names, lines, visited, name);
            }
        }

        private static string Icon(ImageSource source)
        {
            return (source as FileImageSource)?.File ?? Readable((source as FontImageSource)?.Glyph, null) ?? "icon";
        }

        /// <summary>An icon font's glyph (private-use characters) shows as the element's name or "icon-" and its code.</summary>
        private static string Readable(string text, string name)
        {
            if (string.IsNullOrEmpty(text) || !text.All(c => c >= '\uE000' && c <= '\uF8FF'))
            {
                return text;
            }
            return name ?? "icon-" + string.Join("", text.Select(c => ((int)c).ToString("x4")));
        }

        private static Line Field(string kind, string name, string placeholder, string text, Action<string> type)
        {
            var label = name != null && !string.IsNullOrEmpty(placeholder) ? $" {name} ({placeholder})" : $" {name ?? placeholder}".TrimEnd();
            var names = label.Length == 0 ? new[] { kind } : new[] { name, placeholder };
            return new Line { Text = $"{kind}{label}: {text}", Names = names, Type = type };
        }

        /// <summary>A list's or collection view's items as their cells show them (one line each, the cell's labels), between its header and footer.</summary>
        private void WalkItems(View view, System.Collections.IEnumerable source, bool grouped, DataTemplate template, DataTemplate groupTemplate, object header, object footer, Dictionary<Element, string> names, List<Line> lines, List<VisualElement> visited)
        {
            AddPart(header, names, lines, visited);
            var groupIndex = 0;
            foreach (var entry in (source ?? new object[0]).Cast<object>().ToList())
            {
                if (grouped)
                {
                    if (groupTemplate != null)
                    {
                        lines.Add(new Line { Text = $"group: {CellText(view, entry, groupTemplate, names, visited, out _)}" });
                    }
                    var index = 0;
                    foreach (var item in ((System.Collections.IEnumerable)entry).Cast<object>().ToList())
                    {
                        lines.Add(ItemLine(view, item, template, groupIndex, index++, names, visited));
                    }
                }
                else
                {
                    lines.Add(ItemLine(view, entry, template, -1, groupIndex, names, visited));
                }
                groupIndex++;
            }
            AddPart(footer, names, lines, visited);
        }

        private void AddPart(object part, Dictionary<Element, string> names, List<Line> lines, List<VisualElement> visited)
        {
            if (part is Element element)
            {
                Walk(element, names, lines, visited, null);
            }
            else if (part != null)
            {
                lines.Add(new Line { Text = $"label: {part}", Key = part.ToString() });
            }
        }

        private Line ItemLine(View view, object item, DataTemplate template, int groupIndex, int index, Dictionary<Element, string> names, List<VisualElement> visited)
        {
            var text = CellText(view, item, template, names, visited, out var cell);
            Action tap;
            if (view is ListView list)
            {
                tap = EffectTap((cell as ViewCell)?.View) ?? (() =>
                {
                    if (groupIndex >= 0)
                    {
                        list.NotifyRowTapped(groupIndex, index, cell as Cell);
                    }
                    else
                    {
                        list.NotifyRowTapped(index, cell as Cell);
                    }
                });
            }
            else if (view is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
            {
                tap = () =>
                {
                    if (selectable.SelectionMode == SelectionMode.Multiple)
                    {
                        selectable.SelectedItems.Add(item);
                    }
                    else
                    {
                        selectable.SelectedItem = item;
                    }
                };
            }
            else
            {
                tap = FirstTap(cell as View) ?? (() => { });
            }
            return new Line { Text = $"item: {text}", Key = text, Tap = tap, Hold = FirstHold((cell as ViewCell)?.View ?? cell as View) };
        }

        /// <summary>The cell made from the template (a selector picks one for the item) with the item as its binding context; its labels' text.</summary>
        private string CellText(View view, object item, DataTemplate template, Dictionary<Element, string> names, List<VisualElement> visited, out Element cell)
        {
            if (template == null)
            {
                cell = null;
                return item?.ToString();
            }
            if (!_cells.TryGetValue(item, out cell))
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : template;
                cell = (Element)chosen.CreateContent();
                cell.BindingContext = item;
                cell.Parent = view;
                _cells[item] = cell;
            }
            if (cell is TextCell textCell)
            {
                return string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : $"{textCell.Text} | {textCell.Detail}";
            }
            var parts = new List<Line>();
            Walk(cell is ViewCell viewCell ? viewCell.View : cell, names, parts, visited, null);
            return string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p.Key) && p.Type == null).Select(p => p.Key));
        }

        /// <summary>The short-tap command of a LongPressedEffect on the view or below it: the effect's platform part takes the row's touch and runs it.</summary>
        private static Action EffectTap(View root)
        {
            if (root == null)
            {
                return null;
            }
            if (root.Effects.OfType<Lanveria.XamarinForms.Controls.Effects.LongPressedEffect>().Any()
                && Lanveria.XamarinForms.Controls.Effects.LongPressedEffect.GetTapCommand(root) is System.Windows.Input.ICommand tap)
            {
                return () => tap.Execute(Lanveria.XamarinForms.Controls.Effects.LongPressedEffect.GetCommandParameter(root));
            }
            return ((IElementController)root).LogicalChildren.OfType<View>().Select(EffectTap).FirstOrDefault(a => a != null);
        }

        /// <summary>The tap of the nearest view (the element or one around it) with a tap gesture.</summary>
        private static Action TapOf(Element element)
        {
            for (var current = element; current != null && !(current is Page); current = current.Parent)
            {
                if (current is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    return () =>
                    {
                        if (Enabled(view))
                        {
                            tap.SendTapped(view);
                        }
                    };
                }
            }
            return null;
        }

        /// <summary>The first long-press command of the touch effect in the view or below it.</summary>
        private static Action FirstHold(View root)
        {
            if (root == null)
            {
                return null;
            }
            if (Xamarin.CommunityToolkit.Effects.TouchEffect.GetLongPressCommand(root) is System.Windows.Input.ICommand press)
            {
                return () => press.Execute(Xamarin.CommunityToolkit.Effects.TouchEffect.GetLongPressCommandParameter(root));
            }
            if (Lanveria.XamarinForms.Controls.Effects.LongPressedEffect.GetCommand(root) is System.Windows.Input.ICommand held)
            {
                return () => held.Execute(Lanveria.XamarinForms.Controls.Effects.LongPressedEffect.GetCommandParameter(root));
            }
            return ((IElementController)root).LogicalChildren.OfType<View>().Select(FirstHold).FirstOrDefault(a => a != null);
        }

        /// <summary>A view takes touch only when it and every view around it are enabled.</summary>
        private static bool Enabled(Element element)
        {
            for (var current = element; current != null; current = current.Parent)
            {
                if (current is VisualElement visual && !visual.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The first tap gesture in the view or below it.</summary>
        private static Action FirstTap(View root)
        {
            if (root == null)
            {
                return null;
            }
            if (root.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                return () => tap.SendTapped(root);
            }
            if (Xamarin.CommunityToolkit.Effects.TouchEffect.GetCommand(root) is System.Windows.Input.ICommand touch)
            {
                return () => touch.Execute(Xamarin.CommunityToolkit.Effects.TouchEffect.GetCommandParameter(root));
            }
            foreach (var child in ((IElementController)root).LogicalChildren.OfType<View>())
            {
                var found = FirstTap(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
