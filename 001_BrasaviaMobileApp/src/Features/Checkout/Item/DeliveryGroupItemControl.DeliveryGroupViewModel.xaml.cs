/*
 * Builds the checkout view model for one delivery group from a DeliveryGroupModel, with its flags,
 * icon and texts looked up from DeliveryGroupHelper by identifier, and each delivery option
 * wrapped in a DeliveryOptionViewModel. The constructor also decides whether the whole group is
 * blocked by a shared limitation and picks the matching limit text. Selection is not set by the
 * command itself; it is announced through the messenger, and IsSelected rejects any change while
 * the group is blocked. The paired control only loads its XAML.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Business.Startup.Market;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryGroupItemControl : ContentView
    {
        public DeliveryGroupItemControl()
        {
            InitializeComponent();
        }
    }

    public class DeliveryGroupViewModel : ListItemMinimalBaseViewModel
    {
        private bool _isSelected;
        private RelayCommand _select;
        private TapCommand _goBack;

        public DeliveryGroupViewModel(DeliveryGroupModel model, bool estimatedTimeNotAccurate)
        {
            Identifier = model.Identifier;
            IsEnabled = model.IsEnabled;
            IsComingSoon = model.IsComingSoon;
            Icon = DeliveryGroupHelper.GetIcon(model.Identifier);
            DisplayName = DeliveryGroupHelper.GetDisplayName(model.Identifier);
            Description = DeliveryGroupHelper.GetDescription(model.Identifier);
            HasStoreSelector = DeliveryGroupHelper.HasStoreSelector(model.Identifier);
            // StoreSelector stays null for groups without a store selector, so bindings must
            // tolerate null.
            if (HasStoreSelector)
                StoreSelector = new DeliveryGroupStoreSelectorViewModel();
            HasEstimatedDeliveryTimePerOption = DeliveryGroupHelper.HasEstimatedDeliveryTimePerOption(model.Identifier);

            DeliveryOptions = new ObservableRangeCollection<DeliveryOptionViewModel>(model.DeliveryOptions?.Select(x => new DeliveryOptionViewModel(x, estimatedTimeNotAccurate)) ?? Enumerable.Empty<DeliveryOptionViewModel>());
            // True only when every option has a Blocked limitation and all options share the same
            // cost, e.g. costs 50 and 50 give true, 50 and 60 give false. A null option list gives
            // false; an empty list gives true, because All over nothing is true.
            IsBlocked = model.DeliveryOptions?.All(o => o.Limitation != null && o.Limitation.Blocked && model.DeliveryOptions.All(o2 => o.Limitation.Cost == o2.Limitation?.Cost)) ?? false;
            // Takes the first option's cost only when every option has a limitation with the same
            // cost, whether blocked or not. Otherwise, or for an empty list, the limit is null.
            decimal? limit = (model.DeliveryOptions?.All(o => o.Limitation != null && model.DeliveryOptions.All(o2 => o.Limitation.Cost == o2.Limitation?.Cost)) ?? false) ? model.DeliveryOptions.FirstOrDefault()?.Limitation.Cost : null;
            Limit = limit;
            if (IsBlocked)
            {
                // A positive shared cost gets the cost-specific text, priced in the selected
                // market's currency. A null or zero limit falls back to the general text.
                if (limit.HasValue && limit > 0)
                    LimitText = string.Format(AppResources.LimitationDeliveryOptionCost, DeliveryGroupHelper.GetDescriptiveName(Identifier), limit.Value.ToPriceString(MarketLanguageService.GetCurrencyCodeForMarket(Settings.SelectedMarket)));
                else
                    LimitText = string.Format(AppResources.LimitationDeliveryOptionGeneral, DeliveryGroupHelper.GetDescriptiveName(Identifier));
            }
        }

        public string Identifier { get; private set; }
        public bool IsEnabled { get; set; }
        public bool IsComingSoon { get; set; }
        public string Icon { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool HasStoreSelector { get; set; }
        public DeliveryGroupStoreSelectorViewModel StoreSelector { get; }
        public bool HasEstimatedDeliveryTimePerOption { get; set; }
        public ObservableRangeCollection<DeliveryOptionViewModel> DeliveryOptions { get; }
        public bool IsBlocked { get; set; }
        public decimal? Limit { get; set; }
        public string LimitText { get; set; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                // A blocked group can neither be selected nor deselected through this setter.
                if (IsBlocked)
                    return;
                Set(ref _isSelected, value);
            }
        }

        /// <summary>
        /// Sends DeliveryGroupSelectionChangedMessage with this group as sender and content instead
        /// of setting IsSelected, so a receiver decides the selection. Disabled or already selected
        /// groups send nothing.
        /// </summary>
        public RelayCommand Select => _select ?? (_select = new RelayCommand(() =>
        {
            if (!IsEnabled)
                return;
            if (IsSelected)
                return;
            Messenger.Send(new DeliveryGroupSelectionChangedMessage(this, this));
        }, false));

        /// <summary>
        /// Created once on first access and reused; it only navigates back.
        /// </summary>
        public TapCommand GoBack => _goBack ?? (_goBack = new TapCommand(async () => await NavigationHelper.NavigateBackAsync().ConfigureAwait(false), false));
    }
}
