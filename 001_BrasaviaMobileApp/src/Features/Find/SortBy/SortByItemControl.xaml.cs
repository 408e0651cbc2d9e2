/*
 * Passes a tap on a sort option to the Select command of the SortByPopupViewModel bound to an
 * enclosing StackLayout, with this item's own view model as the argument.
 */
using System;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.SortBy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortByItemControl : ContentView
    {
        public SortByItemControl()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var vm = (this.GetParent<StackLayout>()?.BindingContext as SortByPopupViewModel);
            // Taps are dropped while that view model is busy or when none is found.
            if (vm is null || vm.IsBusy) return;

            if (!(this.BindingContext is SortByItemViewModel selected)) return;

            vm.Select.Execute(selected);
        }
    }
}
