// Stand-in for Akavache: a typed object store kept per application name in a JSON file under the device's
// data folder (Xamarin.Essentials.Emulator.DataDirectory), with expiry, KeyNotFoundException for a missing
// key and IObservable results, as the app's cache and storage services call it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Akavache
{
    /// <summary>
    /// Declares no members, unlike Akavache's IBlobCache, which has its own Get, Insert and
    /// Invalidate methods; the extension methods below cast every cache to JsonFileCache, so no
    /// other implementation can be passed to them.
    /// </summary>
    public interface IBlobCache
    {
    }

    public static class Registrations
    {
        public static void Start(string applicationName) => BlobCache.ApplicationName = applicationName;
    }

    public static class BlobCache
    {
        static string _applicationName = "Akavache";
        static JsonFileCache _localMachine, _secure;

        public static string ApplicationName
        {
            get => _applicationName;
            set
            {
                _applicationName = value;
                _localMachine = _secure = null;
            }
        }

        public static IBlobCache LocalMachine => _localMachine ??= new JsonFileCache(ApplicationName + ".LocalMachine");
        /// <summary>
        /// Kept as plain JSON in the same way as LocalMachine, whereas Akavache's Secure cache
        /// encrypts what it stores.
        /// </summary>
        public static IBlobCache Secure => _secure ??= new JsonFileCache(ApplicationName + ".Secure");

        /// <summary>Writes every open cache to its file.</summary>
        public static IObservable<Unit> Shutdown()
        {
            _localMachine?.Save();
            _secure?.Save();
            return Observable.Return(Unit.Default);
        }
    }

    internal class Entry
    {
        public string Type { get; set; }
        public JToken Value { get; set; }
        public DateTimeOffset? Expiration { get; set; }
    }

    internal class JsonFileCache : IBlobCache
    {
        readonly string _path;
        readonly Dictionary<string, Entry> _entries;

        public JsonFileCache(string name)
        {
            _path = Path.Combine(Xamarin.Essentials.Emulator.DataDirectory, name + ".json");
            _entries = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(_path))
                : new Dictionary<string, Entry>();
        }

        internal void Save()
        {
            lock (_entries)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(_entries));
            }
        }

        internal void Insert<T>(string key, T value, DateTimeOffset? expiration)
        {
            lock (_entries)
                _entries[key] = new Entry { Type = typeof(T).FullName, Value = value == null ? JValue.CreateNull() : JToken.FromObject(value), Expiration = expiration };
            Save();
        }

        internal bool TryGet<T>(string key, out T value)
        {
            lock (_entries)
            {
                value = default;
                if (!_entries.TryGetValue(key, out var entry)) return false;
                if (entry.Expiration < DateTimeOffset.Now)
                {
                    _entries.Remove(key);
                    return false;
                }
                value = entry.Value.ToObject<T>();
                return true;
            }
        }

        internal IEnumerable<T> All<T>()
        {
            lock (_entries)
                return _entries.Where(e => e.Value.Type == typeof(T).FullName && !(e.Value.Expiration < DateTimeOffset.Now))
                    .Select(e => e.Value.Value.ToObject<T>()).ToList();
        }

        internal void Remove(Func<string, Entry, bool> match)
        {
            lock (_entries)
                foreach (var key in _entries.Where(e => match(e.Key, e.Value)).Select(e => e.Key).ToList())
                    _entries.Remove(key);
            Save();
        }
    }

    public static class BlobCacheExtensions
    {
        static JsonFileCache Store(IBlobCache cache) => (JsonFileCache)cache;

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            Store(cache).Insert(key, value, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        public static IObservable<Unit> InsertAllObjects<T>(this IBlobCache cache, IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            foreach (var pair in keyValuePairs) Store(cache).Insert(pair.Key, pair.Value, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key) =>
            Store(cache).TryGet<T>(key, out var value)
                ? Observable.Return(value)
                : Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));

        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache) => Observable.Return(Store(cache).All<T>());

        /// <summary>Returns the stored value, or runs fetchFunc and stores its result when the key is missing or expired.</summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null) =>
            Observable.FromAsync(async () =>
            {
                if (Store(cache).TryGet<T>(key, out var value)) return value;
                value = await fetchFunc();
                Store(cache).Insert(key, value, absoluteExpiration);
                return value;
            });

        public static IObservable<Unit> Invalidate(this IBlobCache cache, string key)
        {
            Store(cache).Remove((k, _) => k == key);
            return Observable.Return(Unit.Default);
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key)
        {
            Store(cache).Remove((k, e) => k == key && e.Type == typeof(T).FullName);
            return Observable.Return(Unit.Default);
        }

        public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache cache)
        {
            Store(cache).Remove((_, e) => e.Type == typeof(T).FullName);
            return Observable.Return(Unit.Default);
        }

        public static IObservable<Unit> InvalidateAll(this IBlobCache cache)
        {
            Store(cache).Remove((_, _) => true);
            return Observable.Return(Unit.Default);
        }
    }
}
