/*
 * Shows a single receipt. The view model takes the receipt id from the "receiptId" navigation
 * query and loads the receipt when the page is entered. It wraps each line in a
 * ReceiptLineViewModel, whose documents are wrapped in DocumentViewModel items, and publishes the
 * receipt and its lines on the UI thread for the page's list to bind to. A save command downloads
 * the receipt PDF and writes it to the cache directory. It then records an analytics event and
 * opens the platform share sheet, and on failure it shows either a web service message or a
 * generic error alert.
 */
namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Brasavia.Mobile.App.Business.Common.Service.Customer;
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Commands;
    using Brasavia.Mobile.App.Common.Controls.Document;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Common.Service.Logging;

    using Flurl.Http;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// View.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptView : BaseContentPage<ReceiptViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptView"/> class.
        /// </summary>
        public ReceiptView()
        {
            // This must run first, because LinesList is only assigned once the XAML has been
            // loaded.
            this.InitializeComponent();

            // The line cell (ReceiptView.LineCell) finds its warranty and document templates here.
            this.Resources.Add("WarrantyDataTemplate", this.CreateWarrantyTemplate());
            this.Resources.Add("DocumentDataTemplate", CreateDocumentTemplate());
            // Each line cell gets this page in parentValues, so the two resources above must
            // already be added before the list creates its first cell.
            this.LinesList.ItemTemplate = new DataTemplate(new LineCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        /// <summary>
        /// Gets the template of a receipt line.
        /// </summary>
        public static DataTemplate LineTemplate { get; } = new DataTemplate(() =>
        {
            // The binding paths expect a ReceiptLineViewModel as the binding context, so line
            // fields are read through its Model property.
            var name = new Label();
            name.SetBinding(Label.TextProperty, "Model.Name");

            var itemNumber = new Label();
            itemNumber.SetBinding(Label.TextProperty, "Model.ItemNumber");

            var quantity = new Label();
            quantity.SetBinding(Label.TextProperty, "Model.Quantity");

            var itemPrice = new Label();
            itemPrice.SetBinding(Label.TextProperty, "Model.ItemPrice");

            var totalPrice = new Label();
            totalPrice.SetBinding(Label.TextProperty, "Model.TotalPrice");

            var warranties = new StackLayout();
            // Warranties come straight from the model, and the stack is hidden whenever
            // Model.HasWarranties is false.
            warranties.SetBinding(BindableLayout.ItemsSourceProperty, "Model.Warranties");
            warranties.SetBinding(VisualElement.IsVisibleProperty, "Model.HasWarranties");

            var documents = new StackLayout();
            // Documents is read from the line view model itself rather than from Model, so this
            // stack holds the wrapped DocumentViewModel items, while its visibility still follows
            // Model.HasDocuments.
            documents.SetBinding(BindableLayout.ItemsSourceProperty, "Documents");
            documents.SetBinding(VisualElement.IsVisibleProperty, "Model.HasDocuments");

            // The fields stack vertically in this order, with warranties and then documents at the
            // bottom.
            return new StackLayout
            {
                Children =
                {
                    name,
                    itemNumber,
                    quantity,
                    itemPrice,
                    totalPrice,
                    warranties,
                    documents,
                },
            };
        });
    }

    /// <summary>
    /// Receipt line.
    /// </summary>
    public class ReceiptLineViewModel : ListItemModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptLineViewModel"/> class.
        /// </summary>
        /// <param name="model">Property model.</param>
        public ReceiptLineViewModel(ReceiptLineModel model)
        {
            this.Model = model;
            // HasDocuments alone decides whether model.Documents is read. For example, a line with
            // two documents and HasDocuments true gets two DocumentViewModels, while HasDocuments
            // false gives an empty collection even if documents exist, so Documents is never null.
            this.HasDocuments = model.HasDocuments;
            this.Documents = this.HasDocuments
                ? new ObservableRangeCollection<DocumentViewModel>(model.Documents.Select(x => new DocumentViewModel(x)).ToList())
                : new ObservableRangeCollection<DocumentViewModel>();
        }

        /// <summary>
        /// Gets model.
        /// </summary>
        public ReceiptLineModel Model { get; }

        /// <summary>
        /// Gets a value indicating whether [has documents].
        /// </summary>
        public bool HasDocuments { get; }

        /// <summary>
        /// Gets documents.
        /// </summary>
        public ObservableRangeCollection<DocumentViewModel> Documents { get; }
    }

    /// <summary>
    /// View model.
    /// </summary>
    [QueryProperty(nameof(ReceiptViewModel.ReceiptId), "receiptId")]
    public class ReceiptViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        private ReceiptModel _receipt;
        /// <summary>
        /// This is created lazily on the first read of SavePdf and reused after that.
        /// </summary>
        private TapCommand _savePdf;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptViewModel"/> class.
        /// </summary>
        /// <param name="customerService">customer service.</param>
        public ReceiptViewModel(ICustomerService customerService)
        {
            this._customerService = customerService;
            this.Title = AppResources.ReceiptView_Title;
            // RefreshAsync refills this one collection in place instead of replacing it, so
            // bindings to Lines keep the same instance.
            this.Lines = new ObservableRangeCollection<ReceiptLineViewModel>();
        }

        /// <summary>
        /// Gets or sets receipt id.
        /// </summary>
        public string ReceiptId { get; set; }

        /// <summary>
        /// Gets or sets receipt.
        /// </summary>
        public ReceiptModel Receipt
        {
            get => this._receipt;
            set => this.Set(ref this._receipt, value);
        }

        /// <summary>
        /// Gets lines.
        /// </summary>
        public ObservableRangeCollection<ReceiptLineViewModel> Lines { get; }

        /// <summary>
        /// Gets save pdf command.
        /// </summary>
        public TapCommand SavePdf => this._savePdf ??= new TapCommand(
            async () =>
        {
            try
            {
                // Because of ConfigureAwait(false), the rest of this block may run off the UI
                // thread, which is why the share sheet is dispatched below.
                var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);

                // The PDF is fetched by ReceiptId, but the file name below reads this.Receipt, so
                // a refresh must have set Receipt before saving.
                var pdfContent = await this._customerService.GetReceiptPdfAsync(customer.StoreboxUserId, this.ReceiptId, CancellationToken.None).ConfigureAwait(false);

                // The receipt number becomes part of the file name, so receipt 1234 is written as
                // Brasavia-Receipt-1234.pdf in the cache directory, replacing any earlier file of
                // that name.
                var fileName = "Brasavia-Receipt-" + this.Receipt.ReceiptNumber + ".pdf";
                string filePath = Path.Combine(FileSystem.CacheDirectory, fileName);

                File.WriteAllBytes(filePath, pdfContent);

                // The event is recorded only after the file has been written, and before sharing
                // starts.
                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "receipt_save" },
                    { AnalyticsParameter.ContentType, "profile" },
                });

                // The share request is not awaited here, unlike the error alert below, so the
                // command body finishes without waiting for the share sheet.
                this.Dispatcher.RunOnUiThread(async () =>
                {
                    var request = new ShareFileRequest
                    {
                        Title = "Brasavia Receipt",
                        File = new ShareFile(filePath),
                    };

                    await Share.RequestAsync(request);
                });
            }
            catch (FlurlHttpException)
            {
                // HTTP failures from the PDF download land here, ahead of the general handler, and
                // show the shared web service message.
                this.ShowWebServiceExceptionMessage();
            }
            catch (Exception ex)
            {
                // Any other failure is logged and then reported with a generic alert, which is
                // awaited on the UI thread.
                this.Logger.TrackError(ex, false);

                await this.Dispatcher.RunOnUiThreadAsync(async () => await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                    AppResources.Alert_Title_UnexpectedError,
                    AppResources.Alert_Message_UnexpectedError,
                    AppResources.Alert_OK));
            }
        },
            false);

        /// <inheritdoc/>
        protected override void WhenEnter()
        {
            // The null-conditional call means entering the page does nothing if Refresh is not
            // set.
            this.Refresh?.Execute(null);
        }

        /// <inheritdoc/>
        protected override async Task RefreshAsync(object parameter)
        {
            // IsBusy is set on the UI thread because the awaits below continue off it.
            this.Dispatcher.RunOnUiThread(() =>
            {
                this.IsBusy = true;
            });

            // A missing customer is allowed here: the receipt request then gets a null user id
            // instead of throwing.
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);

            // The market and language settings are sent along with the id to fetch the receipt.
            var receipt = await this._customerService.GetReceiptAsync(this.ReceiptId, customer?.StoreboxUserId, Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);

            // Line view models are built off the UI thread, and only the finished list is handed
            // to the dispatcher.
            var viewModels = receipt.ReceiptLines.Select(x => new ReceiptLineViewModel(x)).ToList();

            this.Dispatcher.RunOnUiThread(() =>
            {
                // Receipt and Lines are updated in the same UI dispatch, so the header and the
                // lines change together.
                this.Receipt = receipt;
                this.Lines.ClearAndAdd(viewModels);
            });
        }

        /// <inheritdoc/>
        protected override void WhenLeave()
        {
        }
    }
}
