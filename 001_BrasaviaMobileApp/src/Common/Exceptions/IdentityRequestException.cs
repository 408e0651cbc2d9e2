/*
 * An Exception subtype that adds nothing beyond the message given to Exception.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class IdentityRequestException : Exception
    {
        public IdentityRequestException(string message) : base(message)
        {
        }
    }
}
