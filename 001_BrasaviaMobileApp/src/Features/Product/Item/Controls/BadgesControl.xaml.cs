/*
 * Shows badges from a BadgesViewModel. Each time the binding context changes, the control clears
 * its bindable-layout items, then fills and shows itself only when the context is a loaded
 * BadgesViewModel, and hides itself otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgesControl : StackLayout
    {
        public BadgesControl() => InitializeComponent();

        protected override void OnBindingContextChanged()
        {
            // Items are cleared first so that either early return leaves no old badges behind.
            BindableLayout.SetItemsSource(this, default);

            if (!(BindingContext is BadgesViewModel badgesViewModel))
            {
                IsVisible = false;
                return;
            }

            if (!badgesViewModel.IsLoaded)
            {
                IsVisible = false;
                return;
            }

            BindableLayout.SetItemsSource(this, badgesViewModel.Items);
            IsVisible = true;
            base.OnBindingContextChanged();
        }
    }
}
