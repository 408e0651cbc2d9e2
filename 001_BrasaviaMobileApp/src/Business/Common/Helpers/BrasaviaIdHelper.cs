/*
 * Classifies query strings as service packages, product ids or article ids by regex; IsBrasaviaId
 * accepts either id form, and null or empty input is rejected.
 */
using System;
using System.Text.RegularExpressions;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
	public static class BrasaviaIdHelper
	{
		public static bool IsServicePackage(string articleId)
		{
			if (String.IsNullOrEmpty(articleId)) 
				return false;

			// Checks only the prefix: "90", an optional hyphen, then "0", so "900123" and
			// "90-0abc" pass.
			if (!Regex.IsMatch(articleId, "^90-?0", RegexOptions.Compiled))
				return false;

			return true;
		}

		public static bool IsBrasaviaId(string query)
		{
			if (String.IsNullOrEmpty(query)) 
				return false;
			return IsProductId(query) || IsArticleId(query);
		}
            
        static bool IsProductId(string query)
        {
            if (String.IsNullOrEmpty(query))
                return false;

            // Needs 20000 plus at least one digit: "200001" passes, "20000" fails.
            if (!Regex.IsMatch(query, "^(20000[0-9]+)$", RegexOptions.Compiled))
                return false; // No match

            return true;
        }

        static bool IsArticleId(string query)
        {
            if (String.IsNullOrEmpty(query))
                return false;

            // Hyphens are dropped first, so "123-45" counts as five digits.
            query = query.Replace("-", String.Empty);
            if (!Regex.IsMatch(query, "^([0-9]{5,10})$", RegexOptions.Compiled))
                return false; // No match
            
            return true;
        }
    }
}
