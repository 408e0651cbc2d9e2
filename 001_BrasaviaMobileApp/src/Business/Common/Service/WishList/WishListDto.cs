/*
 * Two shapes for a stored list: the list with its id, code, owner, name, timestamps and items, and
 * each item with its own id, an optional parent item id and a list id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class WishListDto
    {
        public Guid? ListId { get; set; }
        public string Code { get; set; }
        public Guid? CustomerId { get; set; }
        public string Name { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ChangeDate { get; set; }
        public List<WishListItemDto> Items { get; set; }
    }

    public class WishListItemDto
    {
        public Guid ItemId { get; set; }
        public Guid? ParentItemId { get; set; }

        public Guid? ListId { get; set; }
        public string ArticleId { get; set; }
        public int Quantity { get; set; }
    }
}
