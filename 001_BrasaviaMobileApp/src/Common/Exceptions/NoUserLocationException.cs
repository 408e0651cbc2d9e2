/*
 * Exception subclass with no members of its own; both constructors pass the message, and
 * optionally an inner exception, to the base Exception.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class NoUserLocationException : Exception
    {
        public NoUserLocationException(string message)
            : base(message)
        {
        }

        public NoUserLocationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
