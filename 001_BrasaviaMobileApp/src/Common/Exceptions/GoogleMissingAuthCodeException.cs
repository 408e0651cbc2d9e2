/*
 * An Exception subtype carrying only a message, passed straight to the base class.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class GoogleMissingAuthCodeException : Exception
    {
        public GoogleMissingAuthCodeException(string message) : base(message)
        {
        }
    }
}
