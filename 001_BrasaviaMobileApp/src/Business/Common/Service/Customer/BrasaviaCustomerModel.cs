/*
 * Holds the app's view of a customer. Name joins the two name fields after each passes through
 * StringHelper.FirstCharToUpper. QrCodeIdentifier is worked out from CustomerNumber. Equality
 * compares the stored fields one by one, so two instances count as equal when all their data
 * matches.
 */
using System;

using Brasavia.Mobile.App.Business.Common.Helpers;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public class BrasaviaCustomerModel: IEquatable<BrasaviaCustomerModel>
    {
        public Guid CustomerId { get; set; }

        public int? CustomerNumber { get; set; }

        public bool IsCreatedInDataNova { get; set; }

        public DateTime CreatedDate { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Worked out on each read and never stored, so it always matches the current FirstName and
        /// LastName, with a single space between them.
        /// </summary>
        public string Name => $"{StringHelper.FirstCharToUpper(FirstName)} {StringHelper.FirstCharToUpper(LastName)}";

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string StoreboxUserId { get; set; }

        public int MarketId { get; set; }

        public int DefaultStoreId { get; set; }

        public DateTime? TermsAcceptDate { get; set; }

        public string ZipCode { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? IsDeletedDate { get; set; }

        /// <summary>
        /// Adds a fixed ",1234" suffix to the customer number, so 42 gives "42,1234". It gives an
        /// empty string when there is no number.
        /// </summary>
        public string QrCodeIdentifier
        {
            get
            {
                if (CustomerNumber != null)
                {
                    return $"{CustomerNumber},1234";
                }

                return string.Empty;
            }
        }

        public string QrCode { get; set; }

        /// <summary>
        /// Any object that is not a BrasaviaCustomerModel, including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var brasaviaCustomerModel = obj as BrasaviaCustomerModel;
            if (brasaviaCustomerModel is null)
            {
                return false;
            }
            return Equals(brasaviaCustomerModel);
        }

        /// <summary>
        /// Compares every settable property, with strings compared by value. Name and
        /// QrCodeIdentifier are left out because they follow from the fields that are compared. A
        /// field added later must be added here as well, or two different customers could compare
        /// equal.
        /// </summary>
        public bool Equals(BrasaviaCustomerModel other)
        {
            return other != null &&
                CustomerId == other.CustomerId &&
                CustomerNumber == other.CustomerNumber &&
                IsCreatedInDataNova == other.IsCreatedInDataNova &&
                CreatedDate == other.CreatedDate &&
                FirstName == other.FirstName &&
                LastName == other.LastName &&
                Email == other.Email &&
                PhoneNumber == other.PhoneNumber &&
                StoreboxUserId == other.StoreboxUserId &&
                MarketId == other.MarketId &&
                DefaultStoreId == other.DefaultStoreId &&
                TermsAcceptDate == other.TermsAcceptDate &&
                ZipCode == other.ZipCode &&
                IsDeleted == other.IsDeleted &&
                IsDeletedDate == other.IsDeletedDate &&
                QrCode == other.QrCode;
        }
    }
}
