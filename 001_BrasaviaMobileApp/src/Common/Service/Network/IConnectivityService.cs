/*
 * Reports through one flag whether an internet connection is available.
 */
namespace Brasavia.Mobile.App.Common.Service.Network
{
    public interface IConnectivityService
    {
        bool IsThereInternet { get; }
    }
}
