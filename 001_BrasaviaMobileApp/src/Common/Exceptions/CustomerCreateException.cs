/*
 * An Exception subtype that only passes its message on to the base class.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class CustomerCreateException : Exception
    {
        public CustomerCreateException(string message) : base(message)
        {
        }
    }
}
