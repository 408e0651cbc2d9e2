// Stands in for Microsoft.AppCenter with Analytics and Crashes: Start remembers the services it is given,
// and TrackEvent / TrackError record what they get in Brasavia.Stub.Packages.Recorded, as the real SDK sends
// them only once it has been started with that service.
using System;
using System.Collections.Generic;
using Brasavia.Stub.Packages;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly HashSet<Type> _started = new HashSet<Type>();

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_started)
            {
                Configured = true;
                _started.UnionWith(services ?? new Type[0]);
            }
        }

        internal static bool IsStarted(Type service)
        {
            lock (_started)
            {
                return _started.Contains(service);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (AppCenter.IsStarted(typeof(Analytics)))
            {
                Recorded.Add(Recorded.AppCenterEvents, (name, properties));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (AppCenter.IsStarted(typeof(Crashes)))
            {
                Recorded.Add(Recorded.AppCenterErrors, (exception, properties));
            }
        }
    }
}
