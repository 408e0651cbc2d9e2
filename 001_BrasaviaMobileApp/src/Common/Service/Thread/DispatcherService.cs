/*
 * Runs actions on the Xamarin.Forms main thread. Calls from another thread are queued through
 * BeginInvokeOnMainThread, and calls already on the main thread invoke the action inline at once.
 * The async variant backs the queued work with a TaskCompletionSource so callers can await
 * completion.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Service.Thread
{
    public class DispatcherService : IDispatcherService
    {
        public void RunOnUiThread(Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    action?.Invoke();
                });
            }
            else
            {
                // Inline paths invoke the action without a null check, so a null action throws
                // here, while the queued path skips it.
                action.Invoke();
            }
        }

        /// <summary>
        /// The task completes only after the action has run on the main thread. If a queued
        /// action throws, the task faults with that exception.
        /// </summary>
        public Task RunOnUiThreadAsync(Action action)
        {
            var tcs = new TaskCompletionSource<bool>();

            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        action?.Invoke();
                        tcs.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                });
            }
            else
            {
                // On this inline path an exception reaches the caller directly instead of faulting
                // the returned task.
                action.Invoke();
                tcs.SetResult(true);
            }


            return tcs.Task;
        }
    }
}
