/*
 * An Exception subtype with a single constructor that passes a message to Exception.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class UnknownIdentityProviderException : Exception
    {
        public UnknownIdentityProviderException(string message) : base(message)
        {
        }
    }
}
