/*
 * Shows a logo above a centered description in a two-row grid, built once from the constructor.
 * The logo is chosen by runtime platform. Android gets a png file name scaled to 0.6, and other
 * platforms get a bare resource name; both are sized 255 by 64.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;
using static Xamarin.CommunityToolkit.Markup.Markup;

namespace Brasavia.Mobile.App.Common.Controls.Car
{
    public class TecAllianceInfoView : ContentView
    {
        void Build()
        {
            // The Auto row sizes to the logo, and the Star row gives the description the remaining
            // height.
            var grid = new Grid
            {
                Children = 
                {
                    Device.RuntimePlatform == Device.Android ? LogoImageAndroid.Row(0) :LogoImageiOS.Row(0),
                    DescriptionLabel.Row(1)
                },

                RowDefinitions = Rows.Define(
                    Auto,
                    Star),
                RowSpacing = 24
            };

            Content = grid;
        }

        Xamarin.Forms.Image LogoImageiOS => new Xamarin.Forms.Image
        {
            Source = "TechAlliance__logo",
            Aspect = Aspect.AspectFit,

        }.Width(255).Height(64);

        /// <summary>
        /// Scale shrinks only the drawn image, to 60 percent around its center. Its 255 by 64
        /// layout size stays the same.
        /// </summary>
        Xamarin.Forms.Image LogoImageAndroid =>
            new Xamarin.Forms.Image()
            {
                Source = "TechAlliance__logo.png",
                Scale = 0.6,
                Aspect = Aspect.AspectFit,

            }.Width(255).Height(64);

        Label DescriptionLabel => new Label
        {
            Text = AppResources.Lorderen_TecDocInfoDescription,
            LineHeight = 1.3,
        }
        .TextCenterHorizontal()
        .CenterHorizontal()
        .DynamicResources((StyleProperty, "SmallSizeLabelStyle"));

        /// <summary>
        /// Content stays empty unless Build runs here.
        /// </summary>
        public TecAllianceInfoView()
        {
            Build();
        }
    }
}
