using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBrasaviaSection
    {
        /// <summary>
        /// Binding context must be a MyBrasaviaSectionViewModel, as x:DataType declares.
        /// </summary>
        public MyBrasaviaSection()
        {
            InitializeComponent();
        }
    }
}
