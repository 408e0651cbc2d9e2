/*
 * Backs a popup that asks whether to clear or keep the cart's items. Each command runs the
 * caller's action for that choice, closes the popup and then completes DialogResult with true, so
 * anyone awaiting the dialog resumes only after the popup is gone.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Commands;
using System.Threading.Tasks;
using System;
using Akavache;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Lists.Popup
{
    public class AddProductsToCartPopupViewModel : PopUpPageBaseViewModel
    {
        public AddProductsToCartPopupViewModel()
        {
        }

        /// <summary>
        /// Set by the caller before showing the popup; a null action is simply skipped.
        /// </summary>
        public WeakAction ClearCartItemsAction { get; set; }
        public WeakAction KeepCartItemsAction { get; set; }
        private TapCommand _clearCartItems;
        public TapCommand ClearCartItems
        {
            // Built on first access and then reused.
            get => _clearCartItems ?? (_clearCartItems = new TapCommand(async () =>
                   {
                       ClearCartItemsAction?.Execute();
                       await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
                       // Both commands pass true, so the result alone does not tell which choice
                       // was made.
                       DialogResult?.TrySetResult(true);
                   }));
        }
        private TapCommand _keepCartItems;
        public TapCommand KeepCartItems
        {
            get => _keepCartItems ?? (_keepCartItems = new TapCommand(async () =>
                   {
                       KeepCartItemsAction?.Execute();
                       await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
                       DialogResult?.TrySetResult(true);
                   }));
        }
    }

}
