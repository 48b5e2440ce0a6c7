// Stand-in for Android's API: Android.Content's shared preferences, each kept as a JSON file under $HOME/shared_prefs.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly object _lock = new object();
        private static readonly DataContractJsonSerializer _serializer = new DataContractJsonSerializer(
            typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        private readonly string _path;

        public SharedPreferences(string name)
        {
            _path = Path.Combine(Android.OS.Environment.Home, "shared_prefs", name + ".json");
        }

        /// <summary>
        /// Each call reads and parses the whole file again; Android loads the file once and answers
        /// later reads from memory.
        /// </summary>
        public string GetString(string key, string defValue)
        {
            return Read().TryGetValue(key, out var value) ? value : defValue;
        }

        public bool Contains(string key) => Read().ContainsKey(key);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private Dictionary<string, string> Read()
        {
            lock (_lock)
            {
                if (!File.Exists(_path))
                {
                    return new Dictionary<string, string>();
                }
                using (var stream = File.OpenRead(_path))
                {
                    return (Dictionary<string, string>)_serializer.ReadObject(stream);
                }
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _preferences;
            private readonly Dictionary<string, string> _puts = new Dictionary<string, string>();
            private readonly List<string> _removes = new List<string>();

            public Editor(SharedPreferences preferences)
            {
                _preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _removes.Add(key);
                return this;
            }

            /// <summary>Removals first, then puts, as Android applies an edit.</summary>
            public bool Commit()
            {
                lock (_lock)
                {
                    var values = _preferences.Read();
                    _removes.ForEach(key => values.Remove(key));
                    foreach (var put in _puts)
                    {
                        if (put.Value == null)
                        {
                            values.Remove(put.Key);
                        }
                        else
                        {
                            values[put.Key] = put.Value;
                        }
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(_preferences._path));
                    using (var stream = File.Create(_preferences._path))
                    {
                        _serializer.WriteObject(stream, values);
                    }
                    // Always true here, and a failed write throws; Android's commit returns false
                    // when the write fails.
                    return true;
                }
            }
        }
    }
}
