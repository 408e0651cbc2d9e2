using System;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Thread
{
    /// <summary>
    /// Moves work onto the main UI thread; use it to update views from background tasks.
    /// </summary>
    public interface IDispatcherService
    {
        /// <summary>
        /// Runs action on the main UI thread.
        /// </summary>
        /// <param name="action">Action to perform on UI thread</param>
        void RunOnUiThread(Action action);

        /// <summary>
        /// Runs action on the main UI thread.
        /// </summary>
        /// <param name="action">Action to perform on UI thread</param>
        Task RunOnUiThreadAsync(Action action);
    }
}
