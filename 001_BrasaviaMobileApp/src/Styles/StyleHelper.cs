/*
 * Looks up Xamarin.Forms colors by key in the app's merged resource dictionaries and caches them.
 * GetColor first checks a concurrent cache. It then searches the merged dictionary whose exact
 * type is Colors, then the one whose exact type is LightTheme. Each dictionary is located lazily
 * once, on first use. A missing key or a null value raises ArgumentException. The named color
 * properties and GetMainCategoryColor pass fixed keys through GetColor, and GetContrastColor picks
 * a foreground for a given background. Application resources must be loaded before the first
 * lookup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Styles
{
	public static class StyleHelper
	{
		/// <summary>
		/// Entries are never removed, so a resource that changes after its first read keeps
		/// returning the cached color.
		/// </summary>
		private static ConcurrentDictionary<string, Color> _colorCache = new ConcurrentDictionary<string, Color>();

		/// <summary>
		/// The exact type comparison means a subclass of Colors would not match. Lazy runs the
		/// factory only once, and with its default mode a failure from Resources is cached and
		/// rethrown on later accesses.
		/// </summary>
		private static readonly Lazy<ResourceDictionary> ColorResource = new Lazy<ResourceDictionary>(() =>
			Resources.FirstOrDefault(x => x.GetType() == typeof(Colors)));

		private static readonly Lazy<ResourceDictionary> ThemeResource = new Lazy<ResourceDictionary>(() =>
			Resources.FirstOrDefault(x => x.GetType() == typeof(LightTheme)));

		public static Color GetColor(string key)
		{
			if (_colorCache == null)
			{
				_colorCache = new ConcurrentDictionary<string, Color>();
			}

			if (_colorCache.ContainsKey(key))
			{
				_colorCache.TryGetValue(key, out var cachedColor);
				return cachedColor;
			}

			// Short-circuiting means the theme dictionary is searched only when the Colors
			// dictionary misses, so a key present in both resolves to the Colors value.
			if (!ColorResource.Value.TryGetValue(key, out var resource) && !ThemeResource.Value.TryGetValue(key, out resource))
			{
				throw new ArgumentException("Color key " + key + " doesn't exists");
			}

			// The key exists, but its value is null.
			if (resource == null)
			{
				throw new ArgumentException("Color " + key + " doesn't exists");
			}

			// A resource that is not a Color fails at this cast. When two threads resolve the same
			// key, TryAdd keeps the first value, and both threads return equal colors.
			var color = (Color)resource;
			_colorCache.TryAdd(key, color);
			return color;
		}

		/// <summary>
		/// These properties store nothing themselves; every read goes through GetColor and hits the
		/// cache after the first read.
		/// </summary>
		public static Color PrimaryColor => GetColor("PrimaryColor");

		public static Color PrimaryTextColor => GetColor("PrimaryTextColor");

		public static Color NavigationBarBackgroundColor => GetColor("NavigationBarBackgroundColor");

		public static Color BrasaviaBlackColor => GetColor("BrasaviaBlackColor");

		public static Color BrasaviaWhiteColor => GetColor("BrasaviaWhiteColor");

		public static Color BrasaviaGreyLight2Color => GetColor("BrasaviaGreyLight2Color");

		public static Color BrasaviaGreyDarkColor => GetColor("BrasaviaGreyDarkColor");

		public static Color BrasaviaGreenHomeColor => GetColor("BrasaviaGreenHomeColor");

		public static Color BrasaviaBlueColor => GetColor("BrasaviaBlueColor");

		public static Color BrasaviaPriceReducedColor => GetColor("BrasaviaPriceReducedColor");

		public static Color BrasaviaBlueLightColor => GetColor("BrasaviaBlueLightColor");

		public static Color BrasaviaBlueLight2Color => GetColor("BrasaviaBlueLight2Color");

		public static Color BrasaviaModelAttributeBlueColor => GetColor("BrasaviaModelAttributeBlueColor");

		public static Color BrasaviaGreyDark2Color => GetColor("BrasaviaGreyDark2Color");

		public static Color BrasaviaYellowOfficeColor => GetColor("BrasaviaYellowOfficeColor");

		public static Color BrasaviaBlueCarmcColor => GetColor("BrasaviaBlueCarmcColor");

		public static Color BrasaviaValidationIsValidColor => GetColor("BrasaviaValidationIsValidColor");

		public static Color BrasaviaValidationLightIsValidColor => GetColor("BrasaviaValidationLightIsValidColor");

		public static Color BrasaviaValidationErrorColor => GetColor("BrasaviaValidationErrorColor");

		public static Color BrasaviaValidationLightErrorColor => GetColor("BrasaviaValidationLightErrorColor");

		public static Color BrasaviaValidationFocusColor => GetColor("BrasaviaValidationFocusColor");

		public static Color BrasaviaValidationLightFocusColor => GetColor("BrasaviaValidationLightFocusColor");

		public static Color BrasaviaMessageOrangeLightColor => GetColor("BrasaviaMessageOrangeLightColor");

		public static Color BrasaviaMessageOrangeDarkColor => GetColor("BrasaviaMessageOrangeDarkColor");

		public static Color BrasaviaMessageGreenLightColor => GetColor("BrasaviaMessageGreenLightColor");

		public static Color BrasaviaMessageGreenDarkColor => GetColor("BrasaviaMessageGreenDarkColor");

		public static Color BrasaviaMessageRedDarkColor => GetColor("BrasaviaMessageRedDarkColor");

		public static Color BrasaviaMessageBlueLightColor => GetColor("BrasaviaMessageBlueLightColor");

		public static Color BrasaviaMessageBlueColor => GetColor("BrasaviaMessageBlueColor");

		private static ICollection<ResourceDictionary> Resources
		{
			get
			{
				// Throws when no application or resources exist yet.
				if (Application.Current?.Resources?.MergedDictionaries == null)
				{
					throw new ArgumentException("App resource is not created");
				}

				return Application.Current?.Resources.MergedDictionaries;
			}
		}

		public static Color GetMainCategoryColor(string mainCategoryId)
		{
			// A non-numeric id such as "abc" returns Color.Default, and so does a numeric id that
			// no case matches.
			if (!int.TryParse(mainCategoryId, out var categoryId))
			{
				return Color.Default;
			}

			// Each recognized id is mapped to a resource key resolved through GetColor, so a key
			// missing from both dictionaries throws instead of returning Default.
			switch (categoryId)
			{
				case 1000015081:
					return GetColor("BrasaviaBlueCarmcColor");
				case 1000017859:
					return GetColor("BrasaviaBlueBikeColor");
				case 1000015083:
					return GetColor("BrasaviaBlueBoatColor");
				case 1000015084:
					return GetColor("BrasaviaGreenLeisureColor");
				case 1000015088:
					return GetColor("BrasaviaGreenHomeColor");
				case 1000015082:
					return GetColor("BrasaviaYellowOfficeColor");
				case 1000015085:
					return GetColor("BrasaviaBuildColor");
				case 1000015086:
					return GetColor("BrasaviaRedCarCareColor");
				case 1000015087:
					return GetColor("BrasaviaGreyTools");
				default:
					return Color.Default;
			}
		}

		public static Color GetContrastColor(Color color, Color? onLight = null, Color? onDark = null)
		{
			// A fully transparent color counts as light and gets onLight or black. Otherwise a
			// luminosity above 0.64 counts as light. For example, white (1.0) gets black, and
			// black (0) or a mid tone at 0.5 gets white. Exactly 0.64 counts as dark.
			if (color.A != 0d && !(color.Luminosity > 0.64))
			{
				return onDark ?? Color.White;
			}

			return onLight ?? Color.Black;
		}
	}
}
