/*
 * Tells whether an exception's innermost cause is an OperationCanceledException or a subtype.
 */
using System;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class ExceptionExtensions
    {
        public static bool IsCancelled(this Exception ex)
        {
            return ex.GetBaseException() is OperationCanceledException;
        }
    }
}
