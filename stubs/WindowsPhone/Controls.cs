// Stand-in for Silverlight's controls, bitmaps and storyboards: they keep their state, nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;
using StbImageSharp;
using StbImageWriteSharp;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// Always returns true and raises no focus events; in Silverlight, Focus can return false
        /// when the control cannot take focus, and it raises GotFocus.
        /// </summary>
        public bool Focus()
        {
            Deployment.Current.Focused = this;
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get => content;
            set { content = value; if (value is FrameworkElement e) e.Parent = this; }
        }

        public override IEnumerable<FrameworkElement> VisualChildren => (content as FrameworkElement)?.Yield() ?? base.VisualChildren;
    }

    public class UserControl : ContentControl { }

    public class Button : ContentControl { public RoutedEventHandler Click; }
    public class TextBox : Control { public string Text { get; set; } = ""; }
    public class TextBlock : FrameworkElement { public string Text { get; set; } }
    public class Image : FrameworkElement { public ImageSource Source { get; set; } }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private FrameworkElement child;

        public FrameworkElement Child
        {
            get => child;
            // Setting null throws here because the new child's Parent is set without a check;
            // Silverlight's Border accepts a null Child.
            set { child = value; value.Parent = this; }
        }

        public override IEnumerable<FrameworkElement> VisualChildren => child?.Yield() ?? base.VisualChildren;
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public override IEnumerable<FrameworkElement> VisualChildren => Children;
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class ItemsControl : FrameworkElement
    {
        private IEnumerable itemsSource;
        public List<FrameworkElement> Items { get; private set; } = new();
        public DataTemplate ItemTemplate { get; set; }
        public override IEnumerable<FrameworkElement> VisualChildren => Items;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= Changed;
                itemsSource = value;
                if (value is INotifyCollectionChanged c) c.CollectionChanged += Changed;
                Fill();
            }
        }

        private void Changed(object sender, NotifyCollectionChangedEventArgs e) => Fill();

        /// <summary>
        /// Any change in the source rebuilds every item from ItemTemplate, and this throws if no
        /// template is set. Silverlight updates only the changed items and, with no template, shows
        /// each item as text.
        /// </summary>
        private void Fill() => Items = itemsSource?.Cast<object>().Select(item => ItemTemplate.Create(this, item)).ToList() ?? new();
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class ListBox : ItemsControl
    {
        private int selectedIndex = -1;
        public SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex) return;
                selectedIndex = value;
                // The event arguments carry no added or removed items, unlike Silverlight's
                // SelectionChangedEventArgs.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    internal static class Sequence
    {
        public static IEnumerable<FrameworkElement> Yield(this FrameworkElement e) => new[] { e };
    }
}

namespace System.Windows.Controls.Primitives
{
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        private bool isOpen;
        public FrameworkElement Child { get; set; }
        public override IEnumerable<FrameworkElement> VisualChildren => isOpen ? Child.Yield() : base.VisualChildren;

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                if (value == isOpen) return;
                isOpen = value;
                if (value) Child.Loaded?.Invoke(Child, new RoutedEventArgs());
            }
        }
    }
}

namespace System.Windows.Media
{
    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal byte[] Pixels;
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        public void SetSource(Stream streamSource)
        {
            var image = ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            (PixelWidth, PixelHeight, Pixels) = (image.Width, image.Height, image.Data);
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        /// <summary>
        /// The address is ignored, so the picture stays 0x0 with no pixels; Silverlight loads the
        /// image from the URI.
        /// </summary>
        public BitmapImage(Uri uriSource) { }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source) { (PixelWidth, PixelHeight, Pixels) = (source.PixelWidth, source.PixelHeight, source.Pixels); }
    }

    public static class Extensions
    {
        /// <summary>
        /// The target width, height and orientation are ignored, and the picture is written at its
        /// own size; the phone's SaveJpeg scales it to the target size.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) =>
            new ImageWriter().WriteJpg(bitmap.Pixels, bitmap.PixelWidth, bitmap.PixelHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream, quality);
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline { internal string TargetName; }
    public class ColorAnimationUsingKeyFrames : Timeline { }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new();
        /// <summary>
        /// Does nothing, so no animation ever runs; Silverlight runs the storyboard's animations.
        /// </summary>
        public void Begin() { }
        public void Stop() { }
        public static void SetTargetName(Timeline element, string name) => element.TargetName = name;
    }
}
