/*
 * Adjusts the search results page for categorized results: when the bound result has no
 * categories, the category header strip is hidden and the item list loses its background. Each
 * time the page appears it listens for header taps and flips the tapped header between selected
 * and unselected, keeping a tracked set, the header's IsSelected flag and the view model's toggle
 * command in step.
 */
using System;
using System.Linq;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Features.Search.Categories;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search
{
    public partial class SearchProductsView
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Other binding context types leave the header as it is.
            if (BindingContext is CategorizedSearchResultViewModel searchResult)
            {
                if (!searchResult.Categories.Any())
                {
                    SearchCollectionViewHeader.IsVisible = false;
                    SearchCollectionViewItems.BackgroundColor = Color.Transparent;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Dropping any earlier subscription first keeps repeated appearances from registering
            // the handler twice, which would toggle each tap twice and undo it.
            MessagingCenter.Unsubscribe<SearchCollectionViewHeaderItemView, CategorySearchResultViewModel>(this, "HeaderSelected");
            MessagingCenter.Subscribe<SearchCollectionViewHeaderItemView, CategorySearchResultViewModel>(this, "HeaderSelected", (SearchCollectionViewHeaderItemView sender, CategorySearchResultViewModel model) =>
            {
                if(sender is SearchCollectionViewHeaderItemView headerView)
                {
                    // The hard cast requires the page to be bound to a categorized result whenever
                    // a header is tapped.
                    var searchViewModel = (CategorizedSearchResultViewModel)BindingContext;
                    if (!selectedHeaders.Contains(headerView))
                    {
                        selectedHeaders.Add(headerView);
                        // Checking IsSelected keeps the command from firing for a header already
                        // marked selected, so command and flag stay paired.
                        if (!headerView.IsSelected)
                        {
                            searchViewModel.ToggleHeaderCommand.Execute(model);
                            headerView.IsSelected = true;
                        }   
                    }
                    else
                    {
                        selectedHeaders.Remove(headerView);
                        if (headerView.IsSelected)
                        {
                            searchViewModel.ToggleHeaderCommand.Execute(model);
                            headerView.IsSelected = false;
                        }
                    }

                }
            });
        }
    }
}
