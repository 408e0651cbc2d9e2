/*
 * An Exception subtype whose constructor only forwards its message to the base.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class StoreboxException : Exception
    {
        public StoreboxException(string message) : base(message)
        {
        }
    }
}
