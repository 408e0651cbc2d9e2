/*
 * Builds the row templates for a grouped product list: a header row showing a wrapped,
 * style-looked-up label and an article row pairing an item control with a border. Styles resolve
 * from the page's resources first, then the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Utility;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Sections;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product;

public partial class ProductView : BaseContentPage<ProductViewModel>
{
  private DataTemplate CreateGroupHeaderTemplate()
  {
    return new DataTemplate(() =>
    {
      var grid = new Grid();
      // Headless layouts are flattened out of the native view tree, keeping each recycled row
      // lighter.
      CompressedLayout.SetIsHeadless(grid, true);

      var label = new Label
      {
        Margin = new Thickness(16, 0, 16, 0),
        LineBreakMode = LineBreakMode.WordWrap,
        MaxLines = 2,
        Style = FindStyle("ArticleListHeaderLabelStyle")
      };
      // OneTime binding reads Header once per binding context, so later changes to it are not
      // shown.
      label.SetBinding(Label.TextProperty, new Binding(nameof(FakeGroupedListItem.Header), BindingMode.OneTime));
      grid.Children.Add(label);

      return grid;
    });
  }

  private DataTemplate CreateArticleItemTemplate()
  {
    return new DataTemplate(() =>
    {
      var grid = new Grid();
      CompressedLayout.SetIsHeadless(grid, true);

      var article = new ArticleItemControlV2();
      CompressedLayout.SetIsHeadless(article, true);
      grid.Children.Add(article);

      var border = new ItemBorderControl
      {
        Margin = new Thickness(16, 0, 16, 0)
      };
      // The border updates with IsNotLastItem, hiding the separator on rows where it is false.
      border.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(FakeGroupedListItem.IsNotLastItem)));
      grid.Children.Add(border);

      return grid;
    });
  }

  private Style FindStyle(string key)
  {
    // A page-level entry overrides an application-level style of the same key.
    if (Resources.TryGetValue(key, out var value))
    {
      return (Style)value;
    }

    // A key missing from both dictionaries makes the indexer throw, as does a non-Style value on
    // cast.
    return (Style)Application.Current.Resources[key];
  }
}
