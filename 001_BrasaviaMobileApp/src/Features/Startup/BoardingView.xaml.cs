/*
 * Page code-behind typed to BoardingViewModel, loading its XAML-defined layout on construction.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Startup
{
    public partial class BoardingView : BaseContentPage<BoardingViewModel>
    {
        public BoardingView()
        {
            // Builds the XAML elements so they exist before the page is shown.
            InitializeComponent();
        }
    }
}
