/*
 * Builds the search products page at runtime by parsing its XAML markup into this object, then
 * finding named elements in the resulting tree and storing them in fields. This lets the page
 * class reach the search bar, both collection views and the suggestions scroll view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search
{
    [XamlFilePath("Features\\Search\\SearchProductsView.xaml")]
    public partial class SearchProductsView : Common.BaseContentPage<SearchProductsViewModel>
    {
        private void __InitComponentRuntime()
        {
            // Markup must be loaded first, because the name lookups below only succeed once the
            // element tree exists.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Brasavia.Mobile.App.Features.Search.SearchProductsView));
            this.@this = ((global::Xamarin.Forms.Element)this).FindByName<global::Brasavia.Mobile.App.Common.BaseContentPage<global::Brasavia.Mobile.App.Features.Search.SearchProductsViewModel>>("this");
            SearchControl = ((global::Xamarin.Forms.Element)this).FindByName<global::Brasavia.Mobile.App.Common.Controls.Search.CustomSearchBarControl>("SearchControl");
            SearchCollectionViewInstance = ((global::Xamarin.Forms.Element)this).FindByName<global::Xamarin.Forms.CollectionView>("SearchCollectionViewInstance");
            TypeaheadCollectionViewInstance = ((global::Xamarin.Forms.Element)this).FindByName<global::Xamarin.Forms.CollectionView>("TypeaheadCollectionViewInstance");
            Suggestions = ((global::Xamarin.Forms.Element)this).FindByName<global::Xamarin.Forms.ScrollView>("Suggestions");
        }
    }
}
