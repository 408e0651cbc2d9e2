/*
 * Checks, ignoring case, for a plate: three letters plus two digits and a letter or digit, or two
 * letters, three digits and two optional digits.
 */
using System.Text.RegularExpressions;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
	public static class LicensePlateHelper
	{
		public const string LicensePlatePattern = @"^([A-ZÅÄÖ]{3}(?: ?|-)([0-9]{2}[A-ZÅÄÖ0-9])|[A-ZÅÄÖ]{2}(?: ?|-)\d{3}(?: ?|-)(\d{2})?)$";

		public static bool IsLicensePlate(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			return Regex.IsMatch(text, LicensePlatePattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
		}
	}
}
