using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ModelCompatibilitiesViewModel : MinimalBaseViewModel
    {
        #region Fields/private

        /// <summary>
        /// Holds the deferred query from Refresh, so each enumeration rebuilds the items from the
        /// dictionary it was given.
        /// </summary>
        private IEnumerable<ModelCompatibilityItem> _allItems;

        private bool _hasMoreItems;

        private TapCommand _showAll;

        #endregion

        #region Constructor

        public ModelCompatibilitiesViewModel()
        {
            // Created once so bindings keep the same collection; Refresh replaces its contents
            // rather than the instance.
            Items = new ObservableRangeCollection<ModelCompatibilityItem>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the model compatibilities shown for the current product.
        /// </summary>
        public ObservableRangeCollection<ModelCompatibilityItem> Items { get; }

        #endregion

        #region Properties (bindable)

        /// <summary>
        /// Gets or sets whether there are more model compatibilities than shown.
        /// </summary>
        public bool HasMoreItems
        {
            get => _hasMoreItems;

            // Set raises the change notification only when the value differs.
            set => Set(ref _hasMoreItems, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the show all model compatibilities command.
        /// </summary>
        public TapCommand ShowAll => _showAll ?? (_showAll = new TapCommand(async () =>
                                         {
                                             // If no data - just return.
                                             if (_allItems == null || !_allItems.Any())
                                             {
                                                 // Nothing has been loaded yet, so there is no popup
                                                 // to show.
                                                 return;
                                             }

                                             // Create view.
                                             var view = new ModelCompatibilitiesPopupView
                                                        {
                                                            BindingContext = new ModelCompatibilitiesPopupViewModel(_allItems)
                                                        };

                                             // Show popup.
                                             await App.AppShell.PopUp.PushAsync(view).ConfigureAwait(false);

                                             // Nothing runs after the push, so the continuation
                                             // may resume off the UI thread without touching
                                             // bindable state.
                                             return;
                                         }, false));

        #endregion

        #region Methods

        /// <summary>
        /// Refresh the model compatibilities data.
        /// </summary>
        /// <param name="models">The data to refresh.</param>
        public void Refresh(Dictionary<string, IEnumerable<string>> models)
        {
            // Return if null or no items.
            if (models == null || !models.Any())
            {
                // Null or empty input leaves the previous items, flag and loaded state untouched.
                return;
            }

            // Convert to list.
            var items = models.Select(x => new ModelCompatibilityItem
                                           {
                                               Name = x.Key,
                                               Value = String.Join(", ", x.Value)
                                           });

            // Return if no items.
            if (!items.Any())
            {
                // The query is lazy, so this check and the later Take and Count each enumerate the
                // dictionary again.
                return;
            }

            // Set all items.
            _allItems = items;

            // Run on UI thread.
            Dispatcher.RunOnUiThread(() =>
                                     {
                                         // Add items.
                                         Items.ClearAndAdd(items.Take(3));

                                         // Has more items.
                                         HasMoreItems = items.Count() > Items.Count;

                                         // Mark as loaded.
                                         IsLoaded = true;
                                     });
        }

        #endregion
    }
}
