/*
 * Holds the limitations response shape, a lookup that finds one limitation by identifier, and
 * matching model classes. One Identifier string may name several screens as a comma-separated
 * list, and the lookup accepts either an exact match or a match on one trimmed list entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Service.AppContent
{
    public class AppLimitationsDto
    {
        public IEnumerable<AppLimitationDto>
            Limitations
        { get; set; }
    }

    public class AppLimitationDto
    {
        public string Identifier { get; set; }
        public bool IsWarning { get; set; }
        public bool IsBlocked { get; set; }
        public string FriendlyTitle { get; set; }
        public string FriendlyText { get; set; }
        public string MinimumVersion { get; set; }
    }

    public static class AppLimitationsExtensions
    {
        /// <summary>
        /// Find first AppLimionts  where it includes key
        /// </summary>
        public static AppLimitationDto FindAppLimitationByIdentifier(this IEnumerable<AppLimitationDto> dtos, string identifier)
        {
            // A null collection gives null rather than throwing.
            if (dtos == null)
                return null;

            return dtos.FirstOrDefault(x =>
            {
                // An exact match is tried first; when both identifiers are null this also counts
                // as a match.
                if (x.Identifier == identifier)
                {
                    return true;
                }

                // For example, an Identifier of "cart, checkout" matches "checkout" after the
                // split and trim. Matching is case-sensitive, and the first matching entry in
                // sequence order wins.
                var identifierParts = x.Identifier?.Split(',');

                if (identifierParts != null)
                {
                    if (identifierParts.Any(id => id.Trim() == identifier))
                    {
                        return true;
                    }
                }
                return false;
            });
        }
    }

    public class AppLimitationsModel
    {
        public IEnumerable<AppLimitationModel> Limitations { get; set; }
    }

    public class AppLimitationModel
    {
        public string Identifier { get; set; }
        public bool IsWarning { get; set; }
        public bool IsBlocked { get; set; }
        public string FriendlyTitle { get; set; }
        public string FriendlyText { get; set; }
        public string MinimumVersion { get; set; }
    }
}
