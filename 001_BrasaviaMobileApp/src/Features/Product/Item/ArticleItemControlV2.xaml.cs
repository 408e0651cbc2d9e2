/*
 * Shows an article's image, reading it from the grouped list item set as binding context and
 * clearing it whenever that context changes.
 */
using Brasavia.Mobile.App.Features.Product.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleItemControlV2 : ContentView
    {
        public ArticleItemControlV2()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Cleared first so that a new context without an article leaves no earlier image
            // showing.
            ImageInstance.Source = null;

            // Any other context type, or a null article, returns early with the image left empty.
            var article = (BindingContext as FakeGroupedListItem)?.Article;
            if (article == null)
            {
                base.OnBindingContextChanged();
                return;
            }

            ImageInstance.Source = article.Image;

            base.OnBindingContextChanged();
        }
    }
}
