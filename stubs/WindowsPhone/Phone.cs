// Stand-in for the phone's own libraries: Microsoft.Phone (pages, frame, app bar, lifetime, tasks, info), the toolkit's ContextMenu and Microsoft.Devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation) { Orientation = orientation; }
        public PageOrientation Orientation { get; }
    }

    public class PhoneApplicationPage : UserControl
    {
        public SupportedPageOrientation SupportedOrientations { get; set; } = SupportedPageOrientation.Portrait;
        public PageOrientation Orientation { get; private set; } = PageOrientation.Portrait;
        public EventHandler<OrientationChangedEventArgs> OrientationChanged;
        public IApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }

        public bool Rotate(PageOrientation orientation)
        {
            if (((int)orientation & (int)SupportedOrientations) == 0) return false;
            Orientation = orientation;
            OrientationChanged?.Invoke(this, new OrientationChangedEventArgs(orientation));
            return true;
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new();
        public EventHandler<NavigationEventArgs> Navigated;
        public EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public PhoneApplicationPage Page => Content as PhoneApplicationPage;

        /// <summary>
        /// Builds and shows the page before returning, and returns nothing; the phone's Navigate
        /// returns a bool and completes the navigation later.
        /// </summary>
        public void Navigate(Uri source)
        {
            var parts = source.OriginalString.Split('?', 2);
            var assembly = Application.Current.GetType().Assembly;
            var xml = Xaml.Read(assembly, parts[0].TrimStart('/'));
            if (xml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType((string)xml.Attribute(Xaml.X + "Class")));
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
            if (Page != null) backStack.Push(Page);
            Show(page);
        }

        public bool BackKeyPress()
        {
            var e = new CancelEventArgs();
            Page.OnBackKeyPress(e);
            if (e.Cancel) return true;
            if (backStack.Count == 0) return false;
            Show(backStack.Pop());
            return true;
        }

        public void Reactivate() => Page.OnNavigatedTo(new NavigationEventArgs(Page));

        /// <summary>
        /// The page that is left gets Unloaded but no OnNavigatedFrom call, which the phone makes
        /// before the new page's OnNavigatedTo.
        /// </summary>
        private void Show(PhoneApplicationPage page)
        {
            Page?.Unloaded?.Invoke(Page, new RoutedEventArgs());
            Content = page;
            page.Loaded?.Invoke(page, new RoutedEventArgs());
            page.OnNavigatedTo(new NavigationEventArgs(page));
            Navigated?.Invoke(this, new NavigationEventArgs(page));
        }
    }

    [ContentProperty("Items")]
    public class ContextMenu : FrameworkElement
    {
        public ContextMenu() { Items = new UIElementCollection(this); }
        public UIElementCollection Items { get; }
    }

    public class MenuItem : FrameworkElement
    {
        public object Header { get; set; }
        public RoutedEventHandler Click;
    }

    public static class ContextMenuService
    {
        private static readonly ConditionalWeakTable<FrameworkElement, ContextMenu> menus = new();

        public static ContextMenu GetContextMenu(FrameworkElement element) => menus.TryGetValue(element, out var menu) ? menu : null;

        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            value.Parent = element;
            menus.AddOrUpdate(element, value);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar { bool IsVisible { get; set; } }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public IList Buttons { get; } = new List<ApplicationBarMenuItem>();
        public IList MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public EventHandler Click;
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }

    public class PhoneApplicationService
    {
        public EventHandler<LaunchingEventArgs> Launching;
        public EventHandler<ActivatedEventArgs> Activated;
        public EventHandler<DeactivatedEventArgs> Deactivated;
        public EventHandler<ClosingEventArgs> Closing;
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }
    public class TaskEventArgs : EventArgs { public TaskResult TaskResult { get; set; } }
    public class PhotoResult : TaskEventArgs { public Stream ChosenPhoto { get; set; } }

    public abstract class Launcher
    {
        /// <summary>
        /// Only records the task for the host, which shows it and ends it on choose or back;
        /// nothing opens as it would on the phone.
        /// </summary>
        public void Show() => Deployment.Current.ShownTask = this;
    }

    public abstract class ChooserBase<T> : Launcher where T : TaskEventArgs
    {
        public EventHandler<T> Completed;
    }

    public class PhotoChooserTask : ChooserBase<PhotoResult>
    {
        public override string ToString() => "the photo chooser: pick a picture";
    }

    public class CameraCaptureTask : ChooserBase<PhotoResult>
    {
        public override string ToString() => "the camera: take a picture";
    }

    public class MarketplaceReviewTask : Launcher
    {
        public override string ToString() => "the store's review page of this app";
    }

    public class EmailComposeTask : Launcher
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public override string ToString() => $"e-mail to {To}\n  subject: {Subject}\n  body: {Body}";
    }
}

namespace Microsoft.Phone.Info
{
    public static class UserExtendedProperties
    {
        /// <summary>
        /// Always gives null, even for properties that the phone provides.
        /// </summary>
        public static object GetValue(string propertyName) => null;
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();
        public void Start(TimeSpan duration) => Deployment.Current.Report($"the phone vibrates for {duration.TotalSeconds} s");
    }
}
