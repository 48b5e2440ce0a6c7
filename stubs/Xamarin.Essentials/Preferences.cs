// Stand-in for Xamarin.Essentials' Preferences: values kept in a JSON file under $HOME/.lanveria/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only double and DateTime overloads exist in this stub; Xamarin.Essentials also has string,
    /// bool, int, long and float ones, with ContainsKey, Remove and Clear.
    /// </summary>
    public static class Preferences
    {
        private static readonly object _lock = new object();

        private static readonly DataContractJsonSerializer _serializer = new DataContractJsonSerializer(
            typeof(Dictionary<string, string>),
            new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        private static string FilePath => Path.Combine(PhoneHome.Directory, "preferences.json");

        public static double Get(string key, double defaultValue)
        {
            var value = Read(key);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        public static DateTime Get(string key, DateTime defaultValue)
        {
            var value = Read(key);
            return value == null ? defaultValue : DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
        }

        public static void Set(string key, double value)
        {
            Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Set(string key, DateTime value)
        {
            Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        private static string Read(string key)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        private static void Write(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var stream = File.Create(FilePath))
                {
                    _serializer.WriteObject(stream, values);
                }
            }
        }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }

            using (var stream = File.OpenRead(FilePath))
            {
                return (Dictionary<string, string>)_serializer.ReadObject(stream);
            }
        }
    }
}
