/*
 * Declares one parameterless, synchronous Init method. Because it is void and not async, all its
 * setup finishes before it returns.
 */
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Brasavia.Mobile.App
{
    public interface IPlatformBootstrapper
    {
        void Init();
    }
}
