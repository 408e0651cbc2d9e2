// Shared by the stand-ins of this assembly (not part of any package): the folder where the persistent
// stand-ins keep their data, and what the device stand-ins were asked to do, for tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Brasavia.Stub.Packages
{
    /// <summary>
    /// The persistent Akavache caches, Preferences, SecureStorage and FileSystem keep their files here:
    /// the folder named by the environment variable BRASAVIA_DATA_DIR, else "brasavia-data" under the temp
    /// folder. It is read at each use, so a test can point it elsewhere before the app starts.
    /// </summary>
    public static class StubData
    {
        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("BRASAVIA_DATA_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "brasavia-data");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string File(string name) => Path.Combine(Folder, name);

        /// <summary>The object kept as JSON in the named file of the folder, or a new one.</summary>
        internal static T Read<T>(string name) where T : new()
        {
            var file = File(name);
            return System.IO.File.Exists(file) ? JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(file)) ?? new T() : new T();
        }

        internal static void Write(string name, object value)
        {
            System.IO.File.WriteAllText(File(name), JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }

    /// <summary>One thing the app asked the device to do: open a link, write a mail, dial, share, show a map.</summary>
    public class DeviceRequest
    {
        public DeviceRequest(string kind, string target, object details)
        {
            Kind = kind;
            Target = target;
            Details = details;
        }

        /// <summary>Browser, Launcher, Email, PhoneDialer, Share or Map.</summary>
        public string Kind { get; }

        /// <summary>The link, address, number or file asked for.</summary>
        public string Target { get; }

        /// <summary>The options or message object the call was given, if any.</summary>
        public object Details { get; }

        public override string ToString() => Kind + ": " + Target;
    }

    /// <summary>What the stand-ins were given, in order. Lists are locked while written.</summary>
    public static class Recorded
    {
        /// <summary>Browser, Launcher, Email, PhoneDialer, Share and Map requests (Xamarin.Essentials).</summary>
        public static readonly List<DeviceRequest> DeviceRequests = new List<DeviceRequest>();

        /// <summary>Analytics.TrackEvent calls made after AppCenter.Start with Analytics.</summary>
        public static readonly List<(string Name, IDictionary<string, string> Properties)> AppCenterEvents =
            new List<(string, IDictionary<string, string>)>();

        /// <summary>Crashes.TrackError calls made after AppCenter.Start with Crashes.</summary>
        public static readonly List<(Exception Error, IDictionary<string, string> Properties)> AppCenterErrors =
            new List<(Exception, IDictionary<string, string>)>();

        internal static void Add<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }
    }
}
