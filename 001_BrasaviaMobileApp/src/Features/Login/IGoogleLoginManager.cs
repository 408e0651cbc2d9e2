/*
 * Google login contract: login returns a string, and logout returns nothing.
 */
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Login
{
    public interface IGoogleLoginManager
    {
        Task<string> LoginAsync();
        Task LogoutAsync();
    }
}
