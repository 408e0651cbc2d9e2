/*
 * An Exception subtype whose sole constructor forwards a message to Exception.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class CustomerUpdateException : Exception
    {
        public CustomerUpdateException(string message) : base(message)
        {
        }
    }
}
