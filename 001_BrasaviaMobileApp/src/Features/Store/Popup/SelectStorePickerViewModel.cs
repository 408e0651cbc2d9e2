/*
 * Shows the selected store from settings in a picker popup. When no store, or a virtual one, is
 * selected, it shows a placeholder store instead. While the view is entered it follows
 * SettingsStoreChangedMessage, and on return it re-reads settings. Selecting opens
 * SelectStorePopup.
 */
namespace Brasavia.Mobile.App.Features.Store.Popup
{
    using System.Threading.Tasks;
    using Brasavia.Mobile.App.Business.Common.Helpers;
    using Brasavia.Mobile.App.Common.Controls.Popup;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Common.Service.Settings;
    using Brasavia.Mobile.App.Features.Store.Popup;
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// SelectStorePickerViewModel.
    /// </summary>
    public class SelectStorePickerViewModel : BasePopupPickerViewModel<SettingsStoreModel>
    {
        public SelectStorePickerViewModel()
        {
            this.Value = this.HandleFakeStore(this.Settings.SelectedStore);
        }

        /// <summary>
        /// The trimmed resource text is padded with one space on each side so it can sit between
        /// other words.
        /// </summary>
        public string InLabel => $" {AppResources.ProductView_In.Trim()} ";

        public string Title => this.Value?.Name;

        public void CheckIfChanged()
        {
            this.SetStore(this.Settings.SelectedStore);
        }

        public void SetStore(SettingsStoreModel store)
        {
            var newValue = this.HandleFakeStore(store);

            // Stores are compared only by Id, so two placeholders built for the same market count
            // as unchanged.
            if (newValue?.Id == this.Value?.Id)
            {
                return;
            }

            this.WhenValueChangeInternal(newValue);

            // Title is raised through Dispatcher because SetStore also runs from messenger
            // callbacks.
            Dispatcher.RunOnUiThread(() => this.RaisePropertyChanged(() => this.Title));
        }

        protected override void WhenEnterInternal(bool returning)
        {
            Messenger.Default.Register<SettingsStoreChangedMessage>(this, x => this.SetStore(x.Store));

            if (returning)
            {
                this.CheckIfChanged();
            }
        }

        protected override void WhenLeaveInternal()
        {
            // This matches the registration on enter, so store changes stop arriving while the
            // view is left.
            Messenger.Default.Unregister<SettingsStoreChangedMessage>(this);
        }

        protected override Task WhenSelectedInternalAsync()
        {
            var popup = new SelectStorePopup();
            return App.AppShell.PopUp.PushAsync(popup, true);
        }

        private SettingsStoreModel HandleFakeStore(SettingsStoreModel store)
        {
            // The placeholder Id comes from the selected market, and its Name is the choose-store
            // prompt.
            if (store == null || StoreHelper.IsVirtualStore(store.Id))
            {
                return new SettingsStoreModel
                {
                    Id = StoreHelper.CreateVirtualStoreId(this.Settings.SelectedMarket),
                    Name = AppResources.Stock_ChooseStore,
                };
            }

            return store;
        }
    }
}
