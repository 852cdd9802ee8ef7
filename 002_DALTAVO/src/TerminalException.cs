/*
 * Defines an exception type with an optional message and no added state.
 */
using System;

namespace DALTAVO
{
    public class TerminalException : Exception
    {
        public TerminalException() { }
        public TerminalException(string message) : base(message) { }
    }
}
