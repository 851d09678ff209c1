// Stand-in for the Silverlight runtime's core: application, deployment, elements, dispatcher, input, navigation.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public Interop.SilverlightHost Host { get; } = new Interop.SilverlightHost();
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public Application() { Current = this; }

        public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator.OriginalString);

        public bool RaiseUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception e) { ExceptionObject = e; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; set; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
        public Action<string> Report = text => { };
        public Func<string> Ask = () => null;
        public object ShownTask;
        public UIElement Focused;
        internal IsolatedStorageSettings Settings;
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var d = Deployment.Current;
            d.Report($"message box: {caption}\n  {messageBoxText}" + (button == MessageBoxButton.OKCancel ? "\n  ok / cancel?" : ""));
            while (button == MessageBoxButton.OKCancel)
                switch (d.Ask())
                {
                    case "ok": return MessageBoxResult.OK;
                    case "cancel": case null: return MessageBoxResult.Cancel;
                }
            return MessageBoxResult.OK;
        }
    }

    public enum Visibility { Visible, Collapsed }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }
    public class ResourceDictionary : Dictionary<object, object> { }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public EventHandler<GestureEventArgs> Tap;
        public MouseEventHandler MouseEnter;
        public KeyEventHandler KeyUp;
        public RoutedEventHandler LostFocus;
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        internal readonly List<(Reflection.PropertyInfo Property, Binding Binding)> Bindings = new();

        public string Name { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public double Width { get; set; } = double.NaN;
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public RoutedEventHandler Loaded, Unloaded;
        public virtual IEnumerable<FrameworkElement> VisualChildren => Enumerable.Empty<FrameworkElement>();

        public object DataContext
        {
            get => dataContext ?? Parent?.DataContext;
            set { dataContext = value; Refresh(); }
        }

        private void Refresh()
        {
            if (DataContext != null)
                foreach (var (property, binding) in Bindings)
                    property.SetValue(this, binding.Value(DataContext));
            foreach (var child in VisualChildren)
                child.Refresh();
        }
    }

    public class UIElementCollection : Collection<FrameworkElement>
    {
        private readonly FrameworkElement owner;
        public UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, FrameworkElement item)
        {
            // The new parent overwrites any earlier one, and removing an item leaves its Parent
            // set; Silverlight throws when an element that already has a parent is added.
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> queue = new();
        internal readonly List<DispatcherTimer> Timers = new();
        internal TimeSpan Now;

        /// <summary>
        /// Queues the action to run only when the host drains the queue after a command, and
        /// returns nothing; Silverlight's BeginInvoke returns a DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) => queue.Enqueue(a);

        public Action Next() => queue.Count > 0 ? queue.Dequeue() : null;

        public void Wait(TimeSpan span)
        {
            var end = Now + span;
            for (DispatcherTimer t; (t = Timers.Where(x => x.IsEnabled && x.Due <= end).MinBy(x => x.Due)) != null;)
            {
                Now = t.Due;
                t.Due += t.Interval;
                t.Tick?.Invoke(t, EventArgs.Empty);
            }
            Now = end;
        }
    }

    public class DispatcherTimer
    {
        internal TimeSpan Due;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public EventHandler Tick;

        public void Start()
        {
            var d = Deployment.Current.Dispatcher;
            // Time here is the dispatcher's virtual clock, which moves only through Wait, so a
            // timer never ticks on its own as it does in Silverlight. For example, with Now at 0
            // and an interval of 2 s, the timer first ticks during a wait that reaches 2 s.
            Due = d.Now + Interval;
            IsEnabled = true;
            if (!d.Timers.Contains(this))
                d.Timers.Add(this);
        }

        public void Stop() => IsEnabled = false;
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public enum Key { None, Enter }
    public class GestureEventArgs : RoutedEventArgs { }
    public class MouseEventArgs : RoutedEventArgs { }
    public class KeyEventArgs : RoutedEventArgs { public Key Key { get; set; } }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content) { Content = content; }
        public object Content { get; }
    }

    public class NavigationFailedEventArgs : EventArgs { }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => frame.Navigate(source));
            return true;
        }
    }

    public class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
        }

        public IDictionary<string, string> QueryString { get; }
    }
}
