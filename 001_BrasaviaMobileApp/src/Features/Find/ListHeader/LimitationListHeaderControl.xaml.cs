using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.ListHeader
{
    /// <summary>
    /// One cart limitation notice: info icon, text and a read-more link when there is one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LimitationListHeaderControl : ContentView
    {
        public LimitationListHeaderControl()
        {
            InitializeComponent();
        }
    }
}
