/*
 * An Exception subtype carrying a message and nothing else, forwarded to Exception.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class MissingResourceException : Exception
    {
        public MissingResourceException(string message) : base(message)
        {
        }
    }
}
