/*
 * An Exception subtype with one constructor that hands its message to the base class.
 */
using System;

namespace Brasavia.Mobile.App.Common.Exceptions
{
    public class LinkCustomerReceiptException : Exception
    {
        public LinkCustomerReceiptException(string message) : base(message)
        {
        }
    }
}
