/*
 * Builds the view for one checkout article as a two-row grid, with the article control on top, a
 * bound list of its violations below, and a border spanning both rows.
 */
namespace Brasavia.Mobile.App.Features.Checkout
{
    using Brasavia.Mobile.App.Common.Controls;
    using Brasavia.Mobile.App.Features.Checkout.Item;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class CheckoutView : Common.BaseContentPage<CheckoutViewModel>
    {
		private View CreateArticleItemView()
		{
			var grid = new Grid
			{
				BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"]
			};
			CompressedLayout.SetIsHeadless(grid, true);
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var article = new CheckoutArticleItemControl();
			Grid.SetRow(article, 0);
			grid.Children.Add(article);

			var violations = new StackLayout();
			Grid.SetRow(violations, 1);
			// The binding path resolves against the inherited BindingContext, which should be a
			// CheckoutArticleItemViewModel, and each entry in Violations becomes one
			// CreateViolationView item.
			violations.SetBinding(BindableLayout.ItemsSourceProperty, nameof(CheckoutArticleItemViewModel.Violations));
			CompressedLayout.SetIsHeadless(violations, true);
			BindableLayout.SetItemTemplate(violations, new DataTemplate(CreateViolationView));
			grid.Children.Add(violations);

			var border = new ItemBorderControl();
			Grid.SetRow(border, 0);
			Grid.SetRowSpan(border, 2);
			// Added last so it draws above both rows, framing the article and its violations as
			// one unit.
			grid.Children.Add(border);

			return grid;
		}
	}
}
