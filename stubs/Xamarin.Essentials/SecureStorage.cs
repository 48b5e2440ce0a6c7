// Stand-in for Xamarin.Essentials' SecureStorage: a file under HOME.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        private static string StorePath => Path.Combine(
            Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
            ".lanveria", "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                Read().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            lock (_lock)
            {
                var store = Read();
                store[key] = value;
                Write(store);
            }

            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (_lock)
            {
                var store = Read();
                var removed = store.Remove(key);
                if (removed)
                {
                    Write(store);
                }

                return removed;
            }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(StorePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(StorePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private static void Write(Dictionary<string, string> store)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            // Values are saved as plain JSON text here, whereas Xamarin.Essentials encrypts them
            // with a key kept in the Android KeyStore.
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(store));
        }
    }
}
