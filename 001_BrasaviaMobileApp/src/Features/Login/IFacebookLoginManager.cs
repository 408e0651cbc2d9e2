/*
 * Facebook login contract: login returns a string, and logout returns nothing.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Service.Settings;

namespace Brasavia.Mobile.App.Features.Login
{
    public interface IFacebookLoginManager
    {
        Task<string> LoginAsync();
        Task LogoutAsync();
    }
}
