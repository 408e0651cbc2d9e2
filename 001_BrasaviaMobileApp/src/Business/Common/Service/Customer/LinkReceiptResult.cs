namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    /// <summary>
    /// Outcome of linking a receipt by id and total price; a price mismatch gives NotSamePrice.
    /// </summary>
    public enum LinkReceiptResult
    {
        /// <summary>
        /// Success
        /// </summary>
        Ok,

        /// <summary>
        /// Cannot locate customer or receipt
        /// </summary>
        CustomerOrReceiptNotFound,

        /// <summary>
        /// Link already claimed
        /// </summary>
        IsAlreadyClaimed,

        /// <summary>
        /// Total price not same as the receipts price
        /// </summary>
        NotSamePrice,

        /// <summary>
        /// Receipt number does not match the receipts number
        /// </summary>
        ReceiptNumberNotValid,

        /// <summary>
        /// Unknown error
        /// </summary>
        Error,
    }
}
