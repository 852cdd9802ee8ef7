/*
 * Defines an exception type with an optional message and no added state.
 */
using System;

namespace DALTAVO
{
    public class AppException : Exception
    {
        public AppException() { }
        public AppException(string message) : base(message) { }
    }
}
