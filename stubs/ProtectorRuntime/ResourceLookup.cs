// Stand-in for the code protector's hidden string table (outside code, not part of the product).
// The product's strings are not decoded: each id answers with its own decimal digits, so keys stay
// distinct and the code runs; text the product would show or parse is that placeholder.
using System;
using System.Globalization;

namespace StringSource
{
    internal static class ResourceLookup
    {
        internal static string Lookup(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The bytes as uppercase hex digits, two a byte.
        /// </summary>
        internal static string BytesToText(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
    }
}
