/*
 * Builds a store-detail page that shows the user's position and the chosen store on a map, along
 * with image carousels. The constructor inflates the XAML and binds the map pins and image lists
 * to view-model properties by name. It then creates the view model, passing in this page's
 * navigation and a close callback, and registers the map control. Each time the page appears it
 * reloads the data. Only on the first appearance does it place two pins, centre the map on the
 * store and wire up pin selection.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;

using Brasavia.Mobile.App.Infrastructure;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Map;
using System.Collections.Generic;
using Brasavia.Mobile.App.Features.Common;

namespace Brasavia.Mobile.App.Features.Store
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyStoreView : BaseContentPage<MyStoreViewModel>
    {
        public MyStoreView()
        {
            InitializeComponent();

            ApplyBindings();

            Title = LocalizedTexts.FindStoreText;

            // ApplyBindings runs before BindingContext is set; the bindings resolve once the
            // context exists, against MyStoreViewModel property names.
            BindingContext = new MyStoreViewModel
            {
                Navigation = Navigation,
                Close = OnClose
            };

            CustomMap.Register(MapControl);
        }

        /// <summary>
        /// OnAppearing fires on every display of the page, so this flag limits pin and handler
        /// setup to the first time while data still reloads on every visit.
        /// </summary>
        bool _isFirstTime = true;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The pins read Store and CurrentPosition, so they are built only after LoadData has
            // finished.
            await ViewModel.LoadData();

            if (_isFirstTime)
            {
                MapControl.CustomPins = new List<CustomPin>
                {
                    { new CustomPin(ViewModel.CurrentPosition, "Nuværende position", null, CustomPinType.Place, CustomPinColor.Target, "Nuværende position") },
                    { new CustomPin(new CustomPosition(ViewModel.Store.Latitude, ViewModel.Store.Longitude), ViewModel.Store.Name, null, CustomPinType.Place, CustomPinColor.Brasavia, ViewModel.Store.Address) }
                };

                MapControl.MoveTo(new CustomPosition(ViewModel.Store.Latitude, ViewModel.Store.Longitude), 10);

                MapControl.ItemSelected = (sender) =>
                {
                    var customPin = sender as CustomPin;

                    if (customPin != null)
                    {
                        // The fixed label is matched first, so a store whose name equals that
                        // label would recenter the map instead of starting store navigation.
                        switch (customPin.Name)
                        {
                            case "Nuværende position":
                                NavigateToCurrentPosition();
                                break;
                            case string name when name == ViewModel.Store.Name:
                                OnNavigateToStore();
                                break;
                        }
                    }
                };

                _isFirstTime = false;
            }
        }

        private void ApplyBindings()
        {
            MapControl.ItemTemplate = new DataTemplate(CreatePin);
            MapControl.SetBinding(Map.ItemsSourceProperty, nameof(MyStoreViewModel.MapPins));

            CafeImagesControl.SetBinding(ItemsView.ItemsSourceProperty, nameof(MyStoreViewModel.CafeImages));

            StoreImagesControl.SetBinding(IsVisibleProperty, nameof(MyStoreViewModel.HasStoreImages));
            StoreImagesControl.SetBinding(ItemsView.ItemsSourceProperty, nameof(MyStoreViewModel.StoreImages));
            StoreImagesIndicator.SetBinding(IsVisibleProperty, nameof(MyStoreViewModel.HasStoreImages));
        }

        /// <summary>
        /// Each pin produced by the template binds to the same-named properties of its item in
        /// MapPins.
        /// </summary>
        private static object CreatePin()
        {
            var pin = new Pin();

            pin.SetBinding(Pin.AddressProperty, nameof(Pin.Address));
            pin.SetBinding(Pin.LabelProperty, nameof(Pin.Label));
            pin.SetBinding(Pin.PositionProperty, nameof(Pin.Position));
            pin.SetBinding(Pin.TypeProperty, nameof(Pin.Type));

            return pin;
        }

        private async void OnNavigateToStore()
        {
            await Maps.Navigation.NavigateToStore(ViewModel.Store);
        }

        private void OnClose()
        {
            Navigation.PopAsync();
        }

        private async void NavigateToCurrentPosition()
        {
            // The popup is closed before the map moves, and zoom 15 sits closer than the zoom 10
            // used when centring on the store.
            await Navigation.PopPopupAsync();

            MapControl.MoveTo(ViewModel.CurrentPosition, 15);
        }
    }
}
