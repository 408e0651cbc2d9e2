// Stands in for Rg.Plugins.Popup's navigation (Contracts.IPopupNavigation, Services.PopupNavigation and the
// INavigation extension): a real stack of popup pages above the app's main page. A pushed page gets the main
// page as parent (for resources) and Appearing; a removed one gets Disappearing and loses the parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly Lazy<IPopupNavigation> _instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => _instance.Value;
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_stack)
                {
                    return _stack.ToList();
                }
            }
        }

        /// <summary>
        /// The animate argument is ignored in this stub and nothing is animated, whereas
        /// Rg.Plugins.Popup plays the page's animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (_stack.Contains(page))
                {
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                }
                _stack.Add(page);
            }
            return OnMainThread(() =>
            {
                page.Parent = Application.Current?.MainPage;
                page.Appear();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            var top = PopupStack.LastOrDefault();
            if (top == null)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            var pages = PopupStack;
            if (pages.Count == 0)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            foreach (var page in pages.Reverse())
            {
                await RemovePageAsync(page, animate);
            }
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (!_stack.Remove(page))
                {
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
            }
            return OnMainThread(() =>
            {
                page.Disappear();
                page.Parent = null;
            });
        }

        /// <summary>Pages are touched on the main thread, as the platform does.</summary>
        private static Task OnMainThread(Action action)
        {
            if (!Device.IsInvokeRequired)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);
    }
}
