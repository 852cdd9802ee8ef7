/*
 * Defines an exception type with an optional message and no added state.
 */
using System;

namespace DALTAVO
{
    public class MerchantException : Exception
    {
        public MerchantException() { }
        public MerchantException(string message) : base(message) { }
    }
}
