/*
 * Backs a popup that offers two checkout choices, pay-and-collect and web shop, either of which
 * can be hidden through its flag. Tapping a choice closes the top popup, completes the base
 * DialogResult with true, and then runs the WeakAction the opener assigned for that choice.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using GalaSoft.MvvmLight.Helpers;
using Rg.Plugins.Popup.Extensions;

namespace Brasavia.Mobile.App.Features.Lists.Popup
{
    public class SelectCheckoutTypePopupViewModel : PopUpPageBaseViewModel
    {
        // private fields
        private bool _showPayAndCollect;
        private bool _showWebShop;
        private TapCommand _payAndCollect;
        private TapCommand _webShop;

        public SelectCheckoutTypePopupViewModel()
        {
            // Both choices start visible, so an opener must set a flag to false after construction
            // to hide one.
            ShowPayAndCollect = true;
            ShowWebShop = true;
        }

        public bool ShowPayAndCollect
        {
            get => _showPayAndCollect;
            set => Set(ref _showPayAndCollect, value);
        }

        public bool ShowWebShop
        {
            get => _showWebShop;
            set => Set(ref _showWebShop, value);
        }

        public WeakAction PayAndCollectAction { get; set; }
        public WeakAction WebShopAction { get; set; }
        /// <summary>
        /// The command is built on first access and cached in the field, so bindings get the same
        /// instance each time.
        /// </summary>
        public TapCommand PayAndCollect => _payAndCollect ?? (_payAndCollect = new TapCommand(async () =>
        {
            await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
            // TrySetResult leaves an already completed result unchanged instead of throwing.
            DialogResult?.TrySetResult(true);
            // With no action assigned, the tap only closes the popup and sets the result.
            PayAndCollectAction?.Execute();
        }));

        public TapCommand WebShop => _webShop ?? (_webShop = new TapCommand(async () =>
        {
            await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
            DialogResult?.TrySetResult(true);
            WebShopAction?.Execute();
        }));
    }
}
