using System;

namespace Brasavia.Mobile.App.Business.Common.Constants
{
    /// <summary>
    /// Cache lifetimes for cached data. Only None keeps ETag checking; every other value serves
    /// cached data until the span runs out.
    /// </summary>
    public static class CacheDuration
    {
        /// <summary>
        /// ETag is still checked and now allowed - but expired content may be served (e.g. when no network)
        /// </summary>
        public static readonly TimeSpan None = TimeSpan.Zero;
        
        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan Short = TimeSpan.FromMinutes(1);
        
        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan SemiShort = TimeSpan.FromMinutes(10);
        
        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan Default = TimeSpan.FromHours(1);

        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan Long = TimeSpan.FromHours(12);

        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan Store = TimeSpan.FromDays(4);

        /// <summary>
        /// Cache data, no ETag checking
        /// </summary>
        public static readonly TimeSpan Lorderen = TimeSpan.FromDays(14);
    }
}
