// Stand-in for the phone: runs the app, turns each command into the touches, keys and lifetime events of a real phone, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using SecurePict;

namespace PhoneHost
{
    public class Phone
    {
        private readonly TextWriter output;
        private bool away;

        public Phone(Func<string> input, TextWriter output)
        {
            this.output = output;
            Deployment.Current = new Deployment { Report = output.WriteLine, Ask = input };
            Step(() =>
            {
                App = new App();
                Frame.Navigated += (s, e) => output.WriteLine("navigated to " + e.Content.GetType().Name);
                Service.Launching?.Invoke(Service, new LaunchingEventArgs());
                Frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
        }

        public App App { get; private set; }
        public bool Closed { get; private set; }
        public PhoneApplicationFrame Frame => App.RootFrame;
        public PhoneApplicationPage Page => Frame.Page;
        private PhoneApplicationService Service => App.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().Single();

        public bool Run(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var pair = rest.Split(' ', 2);
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "swipe": Swipe(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "type": Type(pair[0], pair.Length > 1 ? pair[1] : ""); break;
                case "click": Click(rest); break;
                case "hold": Hold(pair[0], pair.Length > 1 ? pair[1] : ""); break;
                case "choose": Choose(rest == "" ? null : rest); break;
                case "rotate": Rotate(rest); break;
                case "wait": Wait(double.TryParse(rest, CultureInfo.InvariantCulture, out var seconds) ? seconds : 0); break;
                case "back": Back(); break;
                case "pause": Pause(); break;
                case "resume": Resume(); break;
                case "screen": Screen(); break;
                case "quit": return false;
                case "": break;
                default: output.WriteLine("commands: tap NAME[#N], swipe NAME..., type NAME TEXT, click TEXT, hold NAME[#N] HEADER, choose [FILE], rotate ORIENTATION, wait SECONDS, back, pause, resume, screen, quit"); break;
            }
            return !Closed;
        }

        public void Tap(string target)
        {
            if (Find(target) is not { } element) return;
            Step(() =>
            {
                Touch(element);
                element.Tap?.Invoke(element, new GestureEventArgs());
                (element as Button)?.Click?.Invoke(element, new RoutedEventArgs());
                for (var item = element; item.Parent != null; item = item.Parent)
                    if (item.Parent is ListBox list) list.SelectedIndex = list.Items.IndexOf(item);
            });
        }

        public void Swipe(params string[] targets)
        {
            var cells = targets.Select(Find).ToList();
            if (cells.Count > 0 && !cells.Contains(null))
                Step(() => cells.ForEach(cell => cell.MouseEnter?.Invoke(cell, new MouseEventArgs())));
        }

        public void Type(string target, string text)
        {
            if (Find(target) is not TextBox box) return;
            Step(() =>
            {
                box.Text = text;
                box.KeyUp?.Invoke(box, new KeyEventArgs { Key = Key.Enter });
            });
        }

        public void Click(string text)
        {
            var bar = InFront() ? Page.ApplicationBar as ApplicationBar : null;
            var item = bar is { IsVisible: true } ? bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(b => b.Text == text) : null;
            // A found item first takes the focus from the focused element and raises its
            // LostFocus; on the phone, tapping the app bar leaves the focus where it is.
            if (item == null)
                output.WriteLine($"no '{text}' in a visible app bar");
            else
                Step(() => { Touch(null); item.Click?.Invoke(item, EventArgs.Empty); });
        }

        public void Hold(string target, string header)
        {
            var element = Find(target);
            var item = element == null ? null : ContextMenuService.GetContextMenu(element)?.Items.OfType<MenuItem>().FirstOrDefault(i => (string)i.Header == header);
            if (element != null && item == null)
                output.WriteLine($"no '{header}' in the context menu of {target}");
            else if (item != null)
                Step(() => { Touch(element); item.Click?.Invoke(item, new RoutedEventArgs()); });
        }

        public void Choose(string file)
        {
            if (Deployment.Current.ShownTask is not ChooserBase<PhotoResult>)
                output.WriteLine("no photo chooser or camera is open");
            else if (file != null && !File.Exists(file))
                output.WriteLine($"no file {file}");
            else
                Return(file == null ? null : new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = new MemoryStream(File.ReadAllBytes(file)) });
        }

        public void Rotate(string orientation)
        {
            if (!Enum.TryParse(orientation, out PageOrientation turned))
                output.WriteLine($"orientations: {string.Join(", ", Enum.GetNames<PageOrientation>())}");
            else if (InFront())
                Step(() => { if (!Page.Rotate(turned)) output.WriteLine($"the page stays as it is: it supports {Page.SupportedOrientations}"); });
        }

        public void Wait(double seconds)
        {
            if (InFront()) Step(() => Deployment.Current.Dispatcher.Wait(TimeSpan.FromSeconds(seconds)));
        }

        public void Back()
        {
            if (away)
                Return(null);
            else if (!Closed)
                Step(() =>
                {
                    if (Frame.BackKeyPress()) return;
                    Service.Closing?.Invoke(Service, new ClosingEventArgs());
                    Closed = true;
                });
        }

        public void Pause()
        {
            // Only Deactivated is raised; on the phone, the page's OnNavigatedFrom is also called
            // when the app leaves the front.
            if (InFront()) Step(() => { away = true; Service.Deactivated?.Invoke(Service, new DeactivatedEventArgs()); });
        }

        public void Resume()
        {
            if (away)
                Return(null);
            else
                output.WriteLine("the app is already in front");
        }

        public void Screen()
        {
            if (Closed)
                output.WriteLine("the app has closed");
            else if (away)
                output.WriteLine(Deployment.Current.ShownTask?.ToString() ?? "the Start screen: the app is paused");
            else
            {
                Print(Page, "");
                if (Page.ApplicationBar is ApplicationBar { IsVisible: true } bar)
                {
                    var menu = string.Join(" | ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(b => b.Text));
                    output.WriteLine($"app bar: {string.Join(" | ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => b.Text))}" + (menu == "" ? "" : "; menu: " + menu));
                }
            }
        }

        private void Return(PhotoResult result) => Step(() =>
        {
            var task = Deployment.Current.ShownTask;
            Deployment.Current.ShownTask = null;
            away = false;
            Service.Activated?.Invoke(Service, new ActivatedEventArgs());
            Frame.Reactivate();
            (task as ChooserBase<PhotoResult>)?.Completed?.Invoke(task, result ?? new PhotoResult { TaskResult = TaskResult.Cancel });
        });

        private void Step(Action input)
        {
            Run(input);
            for (Action next; !Closed && (next = Deployment.Current.Dispatcher.Next()) != null;)
                Run(next);
            if (!Closed && !away && Deployment.Current.ShownTask != null)
                Run(() => { away = true; Service.Deactivated?.Invoke(Service, new DeactivatedEventArgs()); });
            Screen();
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException ? e.InnerException : e;
                output.WriteLine($"exception: {error.GetType().Name}: {error.Message}");
                if (App?.RaiseUnhandledException(error) != true) Closed = true;
            }
        }

        private bool InFront()
        {
            if (away || Closed) output.WriteLine(Closed ? "the app has closed" : "the app is not in front: resume, choose or back");
            return !away && !Closed;
        }

        private FrameworkElement Find(string target)
        {
            var parts = target.Split('#');
            var found = InFront() ? Touchable(Page).Where(e => e.Name == parts[0]).Skip(int.TryParse(parts.ElementAtOrDefault(1), out var n) ? n - 1 : 0).FirstOrDefault() : null;
            if (found == null && !away && !Closed) output.WriteLine($"no {target} to touch on the screen");
            return found;
        }

        private static IEnumerable<FrameworkElement> Touchable(FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed) yield break;
            yield return element;
            var children = element.VisualChildren.ToList();
            var top = element is Panel ? children.FindLastIndex(c => c is UserControl && c.Visibility == Visibility.Visible) : 0;
            foreach (var child in children.Skip(top).SelectMany(Touchable))
                yield return child;
        }

        private static void Touch(UIElement target)
        {
            var focused = Deployment.Current.Focused;
            if (focused == null || focused == target) return;
            Deployment.Current.Focused = null;
            focused.LostFocus?.Invoke(focused, new RoutedEventArgs());
        }

        private void Print(FrameworkElement element, string indent)
        {
            if (element.Visibility == Visibility.Collapsed || element is Popup { IsOpen: false }) return;
            var text = element switch
            {
                TextBlock t => t.Text,
                TextBox t => t.Text,
                PhoneApplicationPage p => p.Orientation.ToString(),
                ContentControl c => c.Content as string,
                Image { Source: BitmapSource b } => $"{b.PixelWidth}x{b.PixelHeight} picture",
                Popup p => $"width {p.Width}",
                _ => null
            };
            output.WriteLine($"{indent}{element.GetType().Name}{(element.Name == null ? "" : " " + element.Name)}{(text == null ? "" : ": " + text)}");
            foreach (var child in element.VisualChildren)
                Print(child, indent + "  ");
        }
    }
}
