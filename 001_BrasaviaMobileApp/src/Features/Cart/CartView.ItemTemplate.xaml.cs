/*
 * Builds the cart list's row template, which wraps each item in a CartItemView inside a
 * CustomViewCell and, on tap, runs a command taken from the page's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart {

	public partial class CartView : global::Brasavia.Mobile.App.Common.BaseContentPage<CartViewModel>{

		private DataTemplate CreateItemTemplate() {
			return new DataTemplate(() => {
				var tapGesture = new TapGestureRecognizer();
				// Source is the page, so the command resolves against the page's BindingContext
				// rather than the row's item; the parameter binding on the next line passes the
				// row's own item.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedItem", source: this));
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				var itemView = new CartItemView();
				itemView.GestureRecognizers.Add(tapGesture);

				var cell = new global::Brasavia.Mobile.App.Common.Controls.CustomViewCell();
				cell.SetValue(global::Brasavia.Mobile.App.Common.Controls.CustomViewCell.HideSelectionProperty, true);
				cell.View = itemView;
				return cell;
			});
		}
	}
}
