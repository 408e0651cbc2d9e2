/*
 * Builds a product's badge row. Refresh orders and filters BadgeModel entries, turns them into
 * BadgeViewModels, and replaces Items on the UI thread. IsLoaded says whether any badge remains.
 * EnergyBadges decides whether energy badges are included, left out, or shown alone. The height
 * given to the constructor is copied into every badge.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Common.Service.Logging;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class BadgesViewModel : MinimalBaseViewModel
    {
        public EnergyBadgeOption EnergyBadges { get; set; }

        public ObservableRangeCollection<BadgeViewModel> Items
        {
            get => _items;
            set => Set(ref _items, value);
        }

        int _badgeHeight;
        ObservableRangeCollection<BadgeViewModel> _items;

        public BadgesViewModel(EnergyBadgeOption energyBadges = EnergyBadgeOption.Include, int heightRequest = 40)
        {
            _badgeHeight = heightRequest;
            EnergyBadges = energyBadges;
            Items = new ObservableRangeCollection<BadgeViewModel>();
        }

        /// <summary>
        /// Same as Refresh.
        /// </summary>
        public void Preset(IEnumerable<BadgeModel> models)
        {
            Refresh(models);
        }

        public void Refresh(IEnumerable<BadgeModel> models)
        {
            // Null or empty input clears the row and sets IsLoaded to false.
            if (models == null || !models.Any())
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    Items.Clear();
                    IsLoaded = false;
                });
                return;
            }

            // The query is lazy: Any runs it once and ClearAndAdd runs it again on the UI thread,
            // building new badge view models each time. Only EnergyBadgeModel entries get a Url,
            // so only they react to taps.
            var viewModels = models
                .OrderBy(y => y.Priority)
                .Where(y => !string.IsNullOrEmpty(y.Icon))
                .Where(y =>
                {
                   // An energy badge is kept unless the option is Exclude, and any other badge is
                   // kept unless it is Only; so Only leaves just energy badges and Include keeps
                   // all.
                   return y.Type == BadgeType.Energy ? EnergyBadges != EnergyBadgeOption.Exclude : EnergyBadges != EnergyBadgeOption.Only;
                })
                .Select(x => new BadgeViewModel
                {
                    Image = x.Icon,
                    Url = (x as EnergyBadgeModel)?.Url,
                    HeightRequest = _badgeHeight
                });

            // When every model is filtered out, the row is cleared just as for empty input.
            if (!viewModels.Any())
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    Items.Clear();
                    IsLoaded = false;
                });
                return;
            }

            Dispatcher.RunOnUiThread(() =>
            {
                // The contents are replaced in one call instead of clearing and adding item by
                // item.
                Items.ClearAndAdd(viewModels);
                IsLoaded = true;
            });
        }

    }
}
