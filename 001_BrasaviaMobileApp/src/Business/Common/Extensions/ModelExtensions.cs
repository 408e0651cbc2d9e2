/*
 * Converts between service DTOs and app models: customers in both directions, and wish-list and
 * checkout models one way, into DTOs. The checkout overloads nest: an order line converts its
 * services, and a delivery option converts its specific modules, pickup points and violating
 * articles through the sibling ToDto methods. Null nested checkout collections become empty lists,
 * so the DTO never carries null there. The object each method is called on is not null-checked.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Extensions
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Copies each CustomerDto field into the model, bridging differently cased or named
        /// members (Customernumber to CustomerNumber, CreateDate to CreatedDate). qrCode comes from
        /// the caller because the dto has no such field. A null dto throws NullReferenceException
        /// on the first property read.
        /// </summary>
        public static BrasaviaCustomerModel ToModel(this CustomerDto dto, string qrCode)
        {
            return new BrasaviaCustomerModel
            {
                CustomerId = dto.CustomerId,
                CustomerNumber = dto.Customernumber,
                CreatedDate = dto.CreateDate,
                DefaultStoreId = dto.DefaultStoreId,
                Email = dto.Email,
                FirstName = dto.Firstname,
                IsCreatedInDataNova = dto.IsCreatedInDatanova,
                IsDeleted = dto.IsDeleted,
                IsDeletedDate = dto.IsDeletedDate,
                LastName = dto.Lastname,
                MarketId = dto.MarketId,
                PhoneNumber = dto.Phonenumber,
                StoreboxUserId = dto.StoreboxUserId,
                TermsAcceptDate = dto.TermsAcceptDate,
                ZipCode = dto.Zipcode,
                QrCode = qrCode
            };
        }

        /// <summary>
        /// Reverse of ToModel over the same fields. QrCode has no dto field, so a model to dto to
        /// model round trip needs the QR code supplied again.
        /// </summary>
        public static CustomerDto ToDto(this BrasaviaCustomerModel model)
        {
            return new CustomerDto
            {
                CustomerId = model.CustomerId,
                Customernumber = model.CustomerNumber,
                CreateDate = model.CreatedDate,
                DefaultStoreId = model.DefaultStoreId,
                Email = model.Email,
                Firstname = model.FirstName,
                IsCreatedInDatanova = model.IsCreatedInDataNova,
                IsDeleted = model.IsDeleted,
                IsDeletedDate = model.IsDeletedDate,
                Lastname = model.LastName,
                MarketId = model.MarketId,
                Phonenumber = model.PhoneNumber,
                StoreboxUserId = model.StoreboxUserId,
                TermsAcceptDate = model.TermsAcceptDate,
                Zipcode = model.ZipCode
            };
        }

        /// <summary>
        /// Items is enumerated directly, so it must be non-null. The result is a materialized list
        /// that keeps only ArticleId and Quantity per item.
        /// </summary>
        public static WishListDto ToDto(this WishListModel model)
        {
            return new WishListDto
            {
                ListId = model.ListId,
                Name = model.Name,
                Items = model.Items
                    .Select(y => new WishListItemDto
                    {
                        ArticleId = y.ArticleId,
                        Quantity = y.Quantity
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// A null SelectedServices becomes an empty List. Otherwise the result is a deferred
        /// Select, which re-runs ToDto each time it is enumerated.
        /// </summary>
        public static Service.Checkout.OrderLineDto ToDto(this Service.Checkout.OrderLineModel model)
        {
            return new Service.Checkout.OrderLineDto
            {
                ArticleId = model.ArticleId,
                Quantity = model.Quantity,
                SelectedServices = model.SelectedServices?.Select(x => x.ToDto()) ?? new List<ServiceDto>()
            };
        }

        /// <summary>
        /// Carries only ServiceId and Quantity.
        /// </summary>
        public static ServiceDto ToDto(this ServiceItemModel model)
        {
            return new ServiceDto
            {
                ServiceId = model.ServiceId,
                Quantity = model.Quantity
            };
        }

        /// <summary>
        /// Scalar fields copy one to one. Of the three converted collections,
        /// DeliverySpecificModules is materialized with ToList, while PickupPoints and
        /// ViolatingArticles stay deferred; each falls back to an empty list when null. Modules,
        /// Violations and Warnings are assigned as they are.
        /// </summary>
        public static DeliveryOptionDto ToDto(this DeliveryOptionModel model)
        {
            return new DeliveryOptionDto
            {
                Identifier = model.Identifier,
                Key = model.Key,
                Provider = model.Provider,
                DeliveryType = model.DeliveryType,
                Modules = model.Modules,
                DeliverySpecificModules = model.DeliverySpecificModules?.Select(x => x.ToDto()).ToList() ?? new List<DeliverySpecificModuleDto>(),
                DisplayName = model.DisplayName,
                Description = model.Description,
                PriceWithVAT = model.PriceWithVAT,
                PriceWithoutVAT = model.PriceWithoutVAT,
                Vat = model.Vat,
                CutOffTime = model.CutOffTime,
                ExpectedDeliveryDate = model.ExpectedDeliveryDate,
                FriendlyExpectedDeliveryDate = model.FriendlyExpectedDeliveryDate,
                FriendlyExpectedDeliveryTime = model.FriendlyExpectedDeliveryTime,
                HasPickupPoint = model.HasPickupPoint,
                MaxWeight = model.MaxWeight,
                PickupPoints = model.PickupPoints?.Select(x => x.ToDto()) ?? new List<PickupPointDto>(),
                Violations = model.Violations,
                ViolatingArticles = model.ViolatingArticles?.Select(x => x.ToDto()) ?? new List<ViolatingArticleDto>(),
                Warnings = model.Warnings,
                ValidateOnSelection = model.ValidateOnSelection,
                RefetchOnCartChange = model.RefetchOnCartChange
            };
        }

        /// <summary>
        /// Module, DataKeys and Data pass through unchanged.
        /// </summary>
        public static DeliverySpecificModuleDto ToDto(this DeliverySpecificModuleModel model)
        {
            return new DeliverySpecificModuleDto
            {
                Module = model.Module,
                DataKeys = model.DataKeys,
                Data = model.Data
            };
        }

        /// <summary>
        /// Copies identity, address and coordinates field by field.
        /// </summary>
        public static PickupPointDto ToDto(this PickupPointModel model)
        {
            return new PickupPointDto
            {
                PickupPointId = model.PickupPointId,
                PickupType = model.PickupType,
                Name = model.Name,
                StreetAddress = model.StreetAddress,
                PostalCode = model.PostalCode,
                City = model.City,
                Country = model.Country,
                Latitude = model.Latitude,
                Longitude = model.Longitude
            };
        }

        /// <summary>
        /// Copies ArticleId and its Violations.
        /// </summary>
        public static ViolatingArticleDto ToDto(this ViolatingArticleModel model)
        {
            return new ViolatingArticleDto
            {
                ArticleId = model.ArticleId,
                Violations = model.Violations
            };
        }
    }
}
