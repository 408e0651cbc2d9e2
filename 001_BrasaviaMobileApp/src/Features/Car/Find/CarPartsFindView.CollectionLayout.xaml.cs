/*
 * Builds the find page's view in code: a scroll view stacking a car info area, a tappable
 * important-info area and a single-selection list, all bound by property name to the page's
 * binding context.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        public CarPartsFindView()
        {
            BuildLayout();
        }

        private void BuildLayout()
        {
            var mainItems = new CollectionView { SelectionMode = SelectionMode.Single };
            // Both bindings resolve against the page's binding context, so the list is hidden
            // while IsMainView is false.
            mainItems.SetBinding(ItemsView.ItemsSourceProperty, nameof(CarPartsFindViewModel.Items));
            mainItems.SetBinding(IsVisibleProperty, nameof(CarPartsFindViewModel.IsMainView));

            var importantInfoTap = new TapGestureRecognizer();
            importantInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CarPartsFindViewModel.ShowImportantInfo));

            var importantInfo = new ContentView();
            // Tapping anywhere in this view runs the ShowImportantInfo command.
            importantInfo.GestureRecognizers.Add(importantInfoTap);
            importantInfo.SetBinding(IsVisibleProperty, nameof(CarPartsFindViewModel.IsMainView));

            var carInfo = new ContentView();
            // Bindings inside this view now resolve against CarInfo rather than against the page's
            // context.
            carInfo.SetBinding(BindingContextProperty, nameof(CarPartsFindViewModel.CarInfo));

            mainItems.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(CarPartsFindViewModel.Select));
            // The source is the list itself, so Select receives the item just selected.
            mainItems.SetBinding(
                SelectableItemsView.SelectionChangedCommandParameterProperty,
                new Binding(nameof(SelectableItemsView.SelectedItem), source: mainItems));

            // Children stack top to bottom in the listed order and scroll together.
            var mainScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        carInfo,
                        importantInfo,
                        mainItems
                    }
                }
            };

            Content = mainScrollView;
        }
    }
}
