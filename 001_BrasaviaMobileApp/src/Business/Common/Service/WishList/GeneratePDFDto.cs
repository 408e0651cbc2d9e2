/*
 * Plain data holder that Newtonsoft.Json reads and writes under the attribute names, carrying an
 * optional store, a language, a market, a membership flag and article rows with counts.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
	public class GeneratePDFDto
	{
		[JsonProperty("StoreId")]
		public int? StoreId { get; set; }

		[JsonProperty("Language")]
		public string Language { get; set; }

		[JsonProperty("Market")]
		public int Market { get; set; }

		[JsonProperty("IsMyBrasaviaCustomer")]
		public bool IsMyBrasaviaCustomer { get; set; }

		[JsonProperty("ShoppingListRows")]
		public IEnumerable<ShoppingListRowDto> ShoppingListRows { get; set; }
	}
}
