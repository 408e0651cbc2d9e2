using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Controls.Popup;

namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    /// <summary>
    /// Defines the <see cref="QRCodePopupViewModel" />
    /// </summary>
    public class QRCodePopupViewModel : PopUpPageBaseViewModel
    {
        /// <summary>
        /// Defines the _qrCode
        /// </summary>
        private string _qrCode;

        /// <summary>
        /// Defines the _customerNumber
        /// </summary>
        private string _customerNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="QRCodePopupViewModel"/> class.
        /// </summary>
        /// <param name="customer">The customer<see cref="BrasaviaCustomerModel"/></param>
        public QRCodePopupViewModel(BrasaviaCustomerModel customer)
        {
            // A null customer leaves both fields null instead of throwing, so the popup can still
            // open without a loaded customer.
            QrCode = customer?.QrCode;
            // The null-conditional chain turns a missing customer number into null, not an empty
            // string.
            CustomerNumber = customer?.CustomerNumber?.ToString();
        }

        /// <summary>
        /// Gets or sets the QrCode
        /// </summary>
        public string QrCode
        {
            get => _qrCode;
            set => Set(ref _qrCode, value);
        }

        /// <summary>
        /// Gets or sets the CustomerNumber
        /// </summary>
        public string CustomerNumber
        {
            get => _customerNumber;
            set => Set(ref _customerNumber, value);
        }
    }
}
