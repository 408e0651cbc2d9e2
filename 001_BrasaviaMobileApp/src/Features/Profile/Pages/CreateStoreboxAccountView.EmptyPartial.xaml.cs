using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Customer.Requests;
using Brasavia.Mobile.App.Business.Common.Service.Customer.Responses;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public partial class CreateStoreboxAccountView : BaseContentPage<CreateStoreboxAccountViewModel>
    {
    }
}
