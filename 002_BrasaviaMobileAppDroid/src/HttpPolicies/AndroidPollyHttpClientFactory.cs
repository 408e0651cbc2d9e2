using System.Net;
using System.Net.Http;
using Brasavia.Mobile.App.Business.Common.Policies;
using Xamarin.Android.Net;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.HttpPolicies
{
    /// <summary>
    /// The shared retry and timeout policies on top of Android's native HTTP stack.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AndroidPollyHttpClientFactory : PollyHttpClientFactory
    {
        public override HttpMessageHandler CreateMessageHandler()
        {
            return new PolicyHandler
            {
                InnerHandler = new AndroidClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate }
            };
        }
    }
}
