/*
 * Small string helpers: With is string.Format on the receiver, ToBase64 encodes UTF-8 bytes, and
 * ToSHA1 gives the 40-character lowercase hex SHA-1 of the UTF-8 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public static class StringExtension
    {
        public static string With(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string ToBase64(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string ToSHA1(this string text)
        {
            return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
