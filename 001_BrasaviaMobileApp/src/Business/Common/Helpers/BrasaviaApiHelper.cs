using System;
using Brasavia.Mobile.App.Common.Dev;
using Brasavia.Mobile.App.Common.Extensions;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public class BrasaviaApiHelper
    {
		public static string CHECKOUT_API_BASE_URL
        {
            get
            {
                return GetUrl("checkout");
            }
        }

		public static string MY_API_BASE_URL
		{
			get
			{
				return GetUrl("my");
			}
		}

		public static string STORES_API_BASE_URL
		{
			get
			{
				return GetUrl("stores");
			}
		}

		public static string MOBILEAPPCONTENT_API_BASE_URL
        {
            get
			{
				return GetUrl("mobileappcontent");
			}
        }

		public static string ARTICLES_API_BASE_URL
		{
			get
			{
				return GetUrl("articles");
			}
		}
        public static string PDF_API_BASE_URL
        {
            get
            {
                return GetUrl("pdf");
            }
        }

		public static string CATEGORIES_API_BASE_URL
		{
			get
			{
                // In staging only, this host is reached over plain http.
                return GetUrl("categories", null, true);
			}
		}

		public static string FIND_API_BASE_URL
		{
			get
			{
                return GetUrl("find", "search");
			}
		}

		public static string DOCS_API_BASE_URL
		{
			get
			{
                return GetUrl("docs", "documents");
			}
		}

		public static string ID_API_BASE_URL
		{
			get
			{
				return GetUrl("id");
			}
		}

		public static string PRODUCTIMAGES_API_BASE_URL
		{
			get
			{
				return GetUrl("productimages", "images");
			}
		}

		public static string LORDEREN2_API_BASE_URL
		{
			get
			{
				return GetUrl("lorderen2", "");
			}
		}

		public static string STOCK_API_BASE_URL
		{
			get
			{
				return GetUrl("stock");
			}
		}

		public static string SHELFLOCATION_API_BASE_URL
		{
			get
			{
				return GetUrl("shelflocation");
			}
		}

		public static string PRICE_API_BASE_URL
		{
			get
			{
				return GetUrl("price");
			}
		}

		/// <summary>
		/// A host written in the code (web checkout, website, track order ...): with BRASAVIA_API_URL
		/// set it becomes {BRASAVIA_API_URL}/{key}, otherwise url stays.
		/// </summary>
		public static string GetHostUrl(string key, string url)
		{
			return DeveloperTool.ApiUrl != null ? DeveloperTool.ApiUrl + "/" + key : url;
		}

		/// <summary>
		/// With BRASAVIA_API_URL set every key becomes a path under that address.
		/// In staging mode the host takes the staging-specific name when one is given, otherwise
		/// str, under "staging-". An empty or whitespace stagingStr, as for lorderen2, also falls back
		/// to str. Live hosts always use https and ignore stagingStr.
		/// </summary>
		static string GetUrl(string str, string stagingStr = null, bool forceInsecureHttp = false)
		{
			if (DeveloperTool.ApiUrl != null)
			{
				return DeveloperTool.ApiUrl + "/" + str;
			}
			else if (DeveloperTool.StagingMode)
			{
				return (forceInsecureHttp ? "http" : "https") + "://staging-" + (!String.IsNullOrWhiteSpace(stagingStr) ? stagingStr : str) + ".retailer.example";
			}
			else
			{
				return "https://" + str + ".retailer.example";
			}
		}
    }
}
