using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Service.Map
{
    /// <summary>
    /// Disposable, so it must be disposed once the permission request is done.
    /// </summary>
    public interface IGeolocationPermissionFix : IDisposable
    {
        /// <summary>
        /// Requests "When in use" permission.
        /// </summary>
        /// <returns>If permission was granted or not.</returns>
        Task<bool> RequestWhenInUsePermission();
    }
}
