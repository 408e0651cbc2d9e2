/*
 * Holds the display texts and status for one order row in a list, plus a command that opens that
 * order's page using the token passed at construction.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Styles;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item
{
    public class OrderItemViewModel : PyjamasListItem
    {
        public readonly string _orderToken;
        TapCommand? _showOrderCommand;

        public OrderItemViewModel(string orderToken)
        {
            _orderToken = orderToken;
        }

        // Bindings
        public string OrderDateText { get; set; }
        public string PickupLocationText { get; set; }
        public string SumText { get; set; }
        /// <summary>
        /// Raw status code such as "READY", the form the order status converters take as input.
        /// </summary>
        public string Status { get; set; }

        public TapCommand ShowOrderCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command.
                return _showOrderCommand ??= new TapCommand(
                    async () =>
                    {
                        // The constructor does not check the token, so a null token makes the tap
                        // do nothing.
                        if (_orderToken == null)
                            return;

                        await NavigationHelper.NavigateToOrderPageAsync(_orderToken)
                            .ConfigureAwait(false);
                    });
            }
        }
    }
}
