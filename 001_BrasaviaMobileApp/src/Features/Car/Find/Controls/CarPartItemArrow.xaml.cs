/*
 * Code-behind for a content view whose XAML layout is compiled at build time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartItemArrow : ContentView
    {
        public CarPartItemArrow()
        {
            // Builds the view's elements from the compiled XAML.
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e) { }
    }
}
