/*
 * Extension method that upper-cases the first character of a string, so "abc" becomes "Abc".
 */
using System;

namespace DALTAVO.Helper
{
    public static class StringHelper
    {
        public static string FirstLetterUpperCase(this string s)
        {
            // Both null and empty input return string.Empty, never null.
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            char[] a = s.ToCharArray();
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }
    }
}
