/*
 * Describes one article and quantity for a shopping list, with the services chosen for it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class ShoppingListRequest
    {
        public ShoppingListRequest()
        {
            SelectedServices = new List<ShoppingListServiceRequest>();
        }

        /// <summary>
        /// Like the parameterless constructor, this starts with an empty service list, so
        /// SelectedServices is not null unless it is set that way later.
        /// </summary>
        public ShoppingListRequest(string articleId, int quantity)
        {
            ArticleId = articleId;
            Quantity = quantity;
            SelectedServices = new List<ShoppingListServiceRequest>();
        }

        /// <summary>
        /// Stores the caller's list reference as given, so a null argument stays null and later
        /// changes to that list show here.
        /// </summary>
        public ShoppingListRequest(string articleId, int quantity, List<ShoppingListServiceRequest> selectedServices)
        {
            ArticleId = articleId;
            Quantity = quantity;
            SelectedServices = selectedServices;
        }

        public string ArticleId { get; set; }
        public int Quantity { get; set; }
        public List<ShoppingListServiceRequest> SelectedServices { get; set; }
    }
}
