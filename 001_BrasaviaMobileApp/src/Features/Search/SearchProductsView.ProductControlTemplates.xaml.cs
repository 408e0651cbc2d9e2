/*
 * Builds two product-row templates, each wrapping a ProductItemControl in a StackLayout. The first
 * binds a tap effect to the SearchCollectionViewInstance element's SelectItem command and adds
 * press feedback; the second wraps the row in a CustomViewCell with selection highlighting hidden.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Effects;
using Brasavia.Mobile.App.Features.Product.Item;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search {
  public partial class SearchProductsView: BaseContentPage<SearchProductsViewModel> {
    private DataTemplate CreateProductItemTemplate() {
      return new DataTemplate(() => {
        var layout = new StackLayout();
        // The source is that named element, so the command comes from its BindingContext rather
        // than the row's product item.
        layout.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.SelectItem", source: this.FindByName<object>("SearchCollectionViewInstance")));
        // Binding "." passes the row's own item as the command parameter.
        layout.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
        object pressedColor;
        // Page resources take precedence; the application-level lookup throws if neither defines
        // PressedColor.
        if (!Resources.TryGetValue("PressedColor", out pressedColor)) {
          pressedColor = Application.Current.Resources["PressedColor"];
        }
        layout.SetValue(ViewEffect.TouchFeedbackColorProperty, (Color)pressedColor);
        layout.Children.Add(new ProductItemControl());
        return layout;
      });
    }

    private DataTemplate CreateProductItemCellTemplate() {
      return new DataTemplate(() => {
        var layout = new StackLayout();
        layout.Children.Add(new ProductItemControl());
        var cell = new CustomViewCell();
        // Suppresses the cell's built-in selection highlight.
        cell.SetValue(CustomViewCell.HideSelectionProperty, true);
        cell.View = layout;
        return cell;
      });
    }
  }
}
