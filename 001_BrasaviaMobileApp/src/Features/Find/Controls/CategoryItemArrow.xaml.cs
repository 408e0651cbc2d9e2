/*
 * Toggles a category row open or closed when its arrow is tapped, using the view model of the
 * enclosing ListView.
 */
using System;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryItemArrow : ContentView
    {
        public CategoryItemArrow()
        {
            InitializeComponent();
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var list = this.GetParent<ListView>();
            var vm = (list?.BindingContext as FindViewModel);

            // Also returns when no ListView or view model is found, since a null IsBusy is not
            // false.
            if (vm?.IsBusy != false)
            {
                return;
            }

            if (BindingContext is not CategoryListItemViewModel model)
            {
                return;
            }

            if (!model.Expanded)
            {
                vm.Expand.Execute(model);
                // Scrolls the newly expanded row to the top of the list so its content is visible.
                list.ScrollTo(model, position: ScrollToPosition.Start, animated: true);
            }
            else
            {
                vm.Collapse.Execute(model);
            }
        }
    }
}
