// Stands in for Xamarin.Essentials' AppInfo, VersionTracking, DeviceInfo and Connectivity, answered from this
// machine: the app is the running Xamarin.Forms application's assembly, the platform is Android (the head
// this stands in for), and network access comes from the machine's network interfaces.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        private static AssemblyName App => (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly())?.GetName();

        public static string PackageName => App?.Name.ToLowerInvariant();

        public static Version Version => App?.Version ?? new Version(1, 0, 0);

        public static string VersionString => Version.ToString(3);
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? "";

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>Internet when a network interface other than loopback is up, else None; BRASAVIA_OFFLINE=1
        /// stands for a device whose network is off (airplane mode).</summary>
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("BRASAVIA_OFFLINE") != "1" && NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet
                : NetworkAccess.None;
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message)
            : base(message)
        {
        }
    }
}
