/*
 * Builds the article detail control in code: the constructor calls InitializeComponent, which
 * creates each child view, binds it by a path under Article on the control's binding context and
 * stacks all of them into one vertical StackLayout set as Content. Each section is either a label
 * bound to text and visibility or a view whose BindingContext is an Article sub-object, so all
 * data and visibility changes arrive through bindings.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Product.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CustomImage = Brasavia.Mobile.App.Common.Controls.Image.CustomImage;

namespace Brasavia.Mobile.App.Features.Product.Item
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticleItemControlV2 : ContentView
	{
		/// <summary>
		/// ImageInstance and the other members are assigned only inside InitializeComponent, so it
		/// must run before anything uses them.
		/// </summary>
		public ArticleItemControlV2 ()
		{
			InitializeComponent ();
		}

		private void InitializeComponent ()
		{
			ImageInstance = new CustomImage ();
			var showImageTap = new TapGestureRecognizer ();
			showImageTap.SetBinding (TapGestureRecognizer.CommandProperty, "Article.ShowImage");
			ImageInstance.GestureRecognizers.Add (showImageTap);

			var titleLabel = new Label ();
			titleLabel.SetBinding (Label.TextProperty, "Article.Title");

			var articleIdLabel = new Label ();
			articleIdLabel.SetBinding (Label.TextProperty, "Article.ArticleIdText");

			var descriptionLabel = new Label ();
			// Hidden unless Article.HasDescription is true, so a missing description takes no
			// space in the stack.
			descriptionLabel.SetBinding (IsVisibleProperty, "Article.HasDescription");
			descriptionLabel.SetBinding (Label.TextProperty, "Article.Description");

			var prices = new ContentView ();
			// Binding BindingContext hands the whole Article.Prices object to this view, so any
			// bindings inside it use paths relative to that object.
			prices.SetBinding (BindingContextProperty, "Article.Prices");

			SpecificationsViewInstance = new SpecificationsView ();
			SpecificationsViewInstance.SetBinding (BindingContextProperty, "Article.Specifications");

			ModelCompatibilitiesViewInstance = new ModelCompatibilitiesView ();
			ModelCompatibilitiesViewInstance.SetBinding (BindingContextProperty, "Article.ModelCompatibilities");

			ChemicalInformationViewInstance = new ChemicalInformationView ();
			ChemicalInformationViewInstance.SetBinding (BindingContextProperty, "Article.ChemicalInformation");

			var stockAndStore = new ContentView ();
			stockAndStore.SetBinding (BindingContextProperty, "Article.StockAndStore");

			var restockLabel = new Label ();
			// This label keeps the outer context, so it needs the full Article.StockAndStore path,
			// unlike stockAndStore above.
			restockLabel.SetBinding (IsVisibleProperty, "Article.StockAndStore.IsComingSoon");
			restockLabel.SetBinding (Label.TextProperty, "Article.StockAndStore.RestockEtaText");

			var addToWishList = new ContentView ();
			addToWishList.SetBinding (BindingContextProperty, "Article.AddToWishList");

			var addToCart = new ContentView ();
			addToCart.SetBinding (BindingContextProperty, "Article.AddToCart");

			// Only Article.AddToCart.IsLoaded controls this wrapper, so the wish list and cart
			// views appear together, while each child keeps its own sub-object as context.
			var cartActions = new StackLayout ();
			cartActions.SetBinding (IsVisibleProperty, "Article.AddToCart.IsLoaded");
			cartActions.Children.Add (addToWishList);
			cartActions.Children.Add (addToCart);

			var notifyEmptyStockTap = new TapGestureRecognizer ();
			// A tap anywhere on notifyEmptyStock runs this command, and the view is shown only
			// while Article.NotifyEmptyStock.IsLoaded is true.
			notifyEmptyStockTap.SetBinding (TapGestureRecognizer.CommandProperty, "Article.NotifyEmptyStock.Observe");

			var notifyEmptyStock = new ContentView ();
			notifyEmptyStock.GestureRecognizers.Add (notifyEmptyStockTap);
			notifyEmptyStock.SetBinding (IsVisibleProperty, "Article.NotifyEmptyStock.IsLoaded");

			var energyDeclaration = new ContentView ();
			energyDeclaration.SetBinding (BindingContextProperty, "Article.EnergyDeclaration");

			var energyDeclarationContainer = new StackLayout ();
			energyDeclarationContainer.SetBinding (IsVisibleProperty, "Article.EnergyDeclaration.IsLoaded");
			energyDeclarationContainer.Children.Add (energyDeclaration);

			var testedBadge = new ContentView ();
			testedBadge.SetBinding (IsVisibleProperty, "Article.ShowTestedBadge");

			var badges = new ContentView ();
			badges.SetBinding (BindingContextProperty, "Article.Badges");

			var badgesContainer = new StackLayout ();
			badgesContainer.SetBinding (IsVisibleProperty, "Article.Badges.IsLoaded");
			badgesContainer.Children.Add (badges);

			// Children display top to bottom in this order, so reordering entries here reorders
			// the sections on screen.
			Content = new StackLayout
			{
				Children =
				{
					ImageInstance,
					titleLabel,
					articleIdLabel,
					descriptionLabel,
					prices,
					SpecificationsViewInstance,
					ModelCompatibilitiesViewInstance,
					ChemicalInformationViewInstance,
					stockAndStore,
					restockLabel,
					cartActions,
					notifyEmptyStock,
					energyDeclarationContainer,
					testedBadge,
					badgesContainer
				}
			};
		}
	}
}
