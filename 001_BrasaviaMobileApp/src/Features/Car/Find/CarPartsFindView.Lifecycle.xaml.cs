/*
 * Code-behind for a car-parts search page. When the page appears, it sets the header title from
 * the view model's car nickname and binds the categories list to the view model's categories. When
 * the model is ready, it fetches a navigation reference, passes it to the view model's
 * FindByNavRef and then drops it, with the busy flag raised for the whole pass.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Services;
using Brasavia.Mobile.App.Common.Utils;
using Brasavia.Mobile.App.Features.Car.Common;
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        public CarPartsFindView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The empty-string fallback keeps the title non-null when the car has no nickname.
            this.SetValue(ContentHeaderView.TitleTextProperty, Vm.CarNickName ?? string.Empty);

            CarPartsCategoriesList.BindingContext = Vm.CarPartCategories;
        }

        private CarPartsFindNavigationReference _cachedNavReference;

        protected override async Task OnModelReady()
        {
            try
            {
                // If FindByNavRef threw on an earlier pass, the reference is still held and is
                // reused here without fetching again.
                if (_cachedNavReference == null)
                {
                    IsBusy = true;

                    var navRef = await GetModelOrNavReference();

                    if (navRef != null)
                        _cachedNavReference = navRef;
                }

                if (_cachedNavReference != null)
                {
                    Vm.FindByNavRef(_cachedNavReference);
                    // Cleared after use so that the next pass fetches a new reference.
                    _cachedNavReference = null;
                }

                await this.Delay(100);
            }
            catch (Exception e)
            {
                LogError(e);
            }
            finally
            {
                // Runs on success and on error, so the busy flag never stays set.
                IsBusy = false;
            }
        }

        protected override ScrollView GetScrollViewIfExists() => Scroller;

        private void ToggleCarPartsSearch_OnClicked(object sender, EventArgs e)
        {
            // Each click flips the flag, so repeated clicks alternate between true and false.
            Vm.ShowForm = !Vm.ShowForm;
        }
    }
}
