/*
 * Reports internet only for full NetworkAccess.Internet, not constrained, local or unknown access.
 */
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Service.Network
{
    public class ConnectivityService : IConnectivityService
    {
        public bool IsThereInternet => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
