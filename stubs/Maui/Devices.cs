// Stand-ins for the Android device services that MAUI Essentials leaves unimplemented on plain
// .NET: Preferences (kept in a file in the data folder), DeviceInfo (an Android device),
// FileSystem (the data folder) and the main-thread dispatcher (work runs at once on the calling thread).
using System.Text.Json;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Melvador.Host
{
    /// <summary>
    /// With a null sharedName this clears every key, those stored under a shared name too; MAUI's
    /// Android Preferences clears only the default store then.
    /// </summary>
    internal sealed class FilePreferences : IPreferences
    {
        readonly string _file;
        readonly Dictionary<string, string> _values;

        public FilePreferences(string file)
        {
            _file = file;
            _values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        static string Key(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (_values) return _values.ContainsKey(Key(key, sharedName));
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (_values) { _values.Remove(Key(key, sharedName)); Save(); }
        }

        public void Clear(string sharedName = null)
        {
            lock (_values)
            {
                foreach (var key in _values.Keys.Where(k => sharedName == null || k.StartsWith(sharedName + "/")).ToList())
                    _values.Remove(key);
                Save();
            }
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (_values)
            {
                _values[Key(key, sharedName)] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (_values)
            {
                if (!_values.TryGetValue(Key(key, sharedName), out var text)) return defaultValue;
                return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(_values));
    }

    internal sealed class AndroidDevice : IDeviceInfo
    {
        public string Model => "Stand-in " + Environment.MachineName;
        public string Manufacturer => "Melvador host";
        public string Name => Environment.MachineName;
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    internal sealed class DataFolderFileSystem : IFileSystem
    {
        public string AppDataDirectory => AndroidHost.DataDirectory;
        public string CacheDirectory => Path.Combine(AndroidHost.DataDirectory, "cache");

        public Task<Stream> OpenAppPackageFileAsync(string filename)
            => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename)
            => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    internal sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            // The delayed action runs on a thread-pool thread, unlike MAUI's Android dispatcher,
            // which posts it to the main looper's thread.
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer();

        public IDispatcher GetForCurrentThread() => this;

        sealed class Timer : IDispatcherTimer
        {
            System.Threading.Timer _timer;
            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => _timer != null;
            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                // Tick fires on a thread-pool thread from this timer's callback, unlike MAUI's
                // Android dispatcher timer, which ticks on the main thread.
                _timer = new System.Threading.Timer(_ =>
                {
                    if (!IsRepeating) Stop();
                    Tick?.Invoke(this, EventArgs.Empty);
                }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}
