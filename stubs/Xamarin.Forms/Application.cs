// Stand-in for Xamarin.Forms (not served here): Application (Current, MainPage, Properties saved to a file, Resources, lifecycle, modal pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element, IResourcesProvider, IElementConfiguration<Application>
    {
        static Application s_current;

        readonly PlatformConfigurationRegistry<Application> _platformConfiguration;
        readonly List<Page> _modalPages = new List<Page>();
        Dictionary<string, object> _properties;
        Page _mainPage;

        // Raised (with the application as sender) whenever MainPage is set: the screen stand-in shows the new page.
        public static event EventHandler MainPageChanged;

        public Application()
        {
            _platformConfiguration = new PlatformConfigurationRegistry<Application>(this);
            Current = this;
        }

        public static Application Current
        {
            get => s_current;
            set => s_current = value;
        }

        public event EventHandler<Page> PageAppearing;
        public event EventHandler<Page> PageDisappearing;

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (ReferenceEquals(_mainPage, value))
                    return;
                OnPropertyChanging();
                Page old = _mainPage;
                foreach (Page modal in _modalPages.ToArray().Reverse())
                {
                    modal.SendDisappearing();
                    modal.Parent = null;
                }
                _modalPages.Clear();
                if (old != null)
                {
                    old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _mainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged();
                value.SendAppearing();
                MainPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsResourcesCreated => HasOwnResources;

        public ResourceDictionary Resources { get => OwnResources; set => OwnResources = value; }

        internal override IEnumerable<Element> ContextChildren => base.ContextChildren.Concat(_modalPages);

        public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform => _platformConfiguration.On<T>();

        // ---- lifecycle (the Android stand-in calls the Send methods) ----

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void SendStart() => OnStart();

        public void SendSleep()
        {
            OnSleep();
            SavePropertiesAsync().Wait();
        }

        public void SendResume() => OnResume();

        internal void OnPageAppearing(Page page) => PageAppearing?.Invoke(this, page);
        internal void OnPageDisappearing(Page page) => PageDisappearing?.Invoke(this, page);

        // ---- modal pages ----

        internal IReadOnlyList<Page> ModalPages => _modalPages.ToList();

        internal Task PushModal(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (_modalPages.Contains(page))
                throw new InvalidOperationException("Page must not already have a parent.");
            Page previous = _modalPages.LastOrDefault() ?? _mainPage;
            _modalPages.Add(page);
            page.Parent = this;
            previous?.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            if (_modalPages.Count == 0)
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            Page page = _modalPages[_modalPages.Count - 1];
            _modalPages.RemoveAt(_modalPages.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            (_modalPages.LastOrDefault() ?? _mainPage)?.SendAppearing();
            return Task.FromResult(page);
        }

        // ---- Properties, kept in a JSON file (TORRERIO_PROPERTIES or the app data folder) ----

        public static string PropertiesPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("TORRERIO_PROPERTIES");
                if (!string.IsNullOrEmpty(path))
                    return path;
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(folder))
                    folder = Path.GetTempPath();
                return Path.Combine(folder, "TORRERIO", "PropertyStore.json");
            }
        }

        public IDictionary<string, object> Properties
        {
            get
            {
                if (_properties == null)
                    _properties = LoadProperties();
                return _properties;
            }
        }

        public Task SavePropertiesAsync()
        {
            if (_properties == null)
                return Task.CompletedTask;
            var entries = new Dictionary<string, PropertyEntry>();
            lock (_properties)
            {
                foreach (KeyValuePair<string, object> pair in _properties)
                {
                    if (pair.Value == null)
                        continue;
                    Type type = pair.Value.GetType();
                    try
                    {
                        // Each value is stored with its type's assembly-qualified name so that
                        // LoadProperties can rebuild it with Type.GetType. Xamarin.Forms itself
                        // persists Properties with a DataContractSerializer in isolated storage.
                        entries[pair.Key] = new PropertyEntry { Type = type.AssemblyQualifiedName, Value = JsonSerializer.SerializeToElement(pair.Value, type) };
                    }
                    catch (Exception e)
                    {
                        // A value the JSON serializer rejects is left out of the file and only
                        // reported on standard error, so it is gone after the next load.
                        Console.Error.WriteLine($"Application.Properties: cannot save \"{pair.Key}\": {e.Message}");
                    }
                }
            }
            string path = PropertiesPath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(entries, new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }

        sealed class PropertyEntry
        {
            public string Type { get; set; }
            public JsonElement Value { get; set; }
        }

        static Dictionary<string, object> LoadProperties()
        {
            var result = new Dictionary<string, object>();
            string path = PropertiesPath;
            if (!File.Exists(path))
                return result;
            try
            {
                var entries = JsonSerializer.Deserialize<Dictionary<string, PropertyEntry>>(File.ReadAllText(path));
                foreach (KeyValuePair<string, PropertyEntry> pair in entries ?? new Dictionary<string, PropertyEntry>())
                {
                    Type type = pair.Value.Type != null ? Type.GetType(pair.Value.Type) : null;
                    // An entry whose stored type name no longer resolves is skipped without a
                    // message. A file that fails to parse leaves Properties empty, and that empty
                    // set overwrites the file at the next save.
                    if (type != null)
                        result[pair.Key] = pair.Value.Value.Deserialize(type);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Application.Properties: cannot read {path}: {e.Message}");
            }
            return result;
        }
    }
}
