// Stand-in for the other libraries the app links: XNA's media library, Telerik RadControls, mtiks analytics, HttpUtility and the isolated storage settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        /// <summary>
        /// Writes a file into a SavedPictures folder under the working directory and returns
        /// nothing; XNA's SavePicture adds the picture to the phone's pictures library and returns
        /// it.
        /// </summary>
        public void SavePicture(string name, Stream source)
        {
            Directory.CreateDirectory("SavedPictures");
            using var file = File.Create(Path.Combine("SavedPictures", name + ".jpg"));
            source.CopyTo(file);
        }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadDiagnostics
    {
        public string EmailTo { get; set; }
        public bool IncludeScreenshot { get; set; }
        /// <summary>
        /// Does nothing, so no error reports are collected or sent.
        /// </summary>
        public void Init() { }
    }

    public class RadRateApplicationReminder
    {
        public int RecurrencePerUsageCount { get; set; }
        public bool AllowUsersToSkipFurtherReminders { get; set; }
    }

    public static class ApplicationUsageHelper
    {
        public static void Init(string version) { }
    }

    public class RadPhoneApplicationFrame : PhoneApplicationFrame { }

    public class RadSlideView : ItemsControl
    {
        public object SelectedItem { get; set; }
        public override IEnumerable<FrameworkElement> VisualChildren => Items.Where(item => item.DataContext == SelectedItem);

        public void MoveToNextItem(bool animate)
        {
            var items = ItemsSource.Cast<object>().ToList();
            SelectedItem = items[(items.IndexOf(SelectedItem) + 1) % items.Count];
        }
    }
}

namespace com.mtiks.winmobile
{
    public class mtiks
    {
        public static mtiks Instance { get; } = new mtiks();
        public void Start(string appId, Assembly assembly) { }
        public void Stop() { }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url) => Web.HttpUtility.UrlEncode(url);
        public static string UrlDecode(string url) => Web.HttpUtility.UrlDecode(url);
    }
}

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        private const string FileName = "__ApplicationSettings";
        private static readonly DataContractSerializer Serializer = new(typeof(Dictionary<string, object>));

        private IsolatedStorageSettings(IDictionary<string, object> values) : base(values) { }

        public static IsolatedStorageSettings ApplicationSettings => Deployment.Current.Settings ??= Load();

        private static IsolatedStorageSettings Load()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName)) return new IsolatedStorageSettings(new Dictionary<string, object>());
            using var stream = store.OpenFile(FileName, FileMode.Open);
            return new IsolatedStorageSettings((Dictionary<string, object>)Serializer.ReadObject(stream));
        }

        public bool Contains(string key) => ContainsKey(key);

        public bool TryGetValue<T>(string key, out T value)
        {
            var found = base.TryGetValue(key, out var stored);
            value = found ? (T)stored : default;
            return found;
        }

        public void Save()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            using var stream = store.CreateFile(FileName);
            Serializer.WriteObject(stream, new Dictionary<string, object>(this));
        }
    }
}
