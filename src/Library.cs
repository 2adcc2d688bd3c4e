using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Library
{
    public static class Extensions
    {
        public static bool IsEmpty(this string text) => string.IsNullOrWhiteSpace(text);

        public static bool IsNotEmpty(this string text) => !text.IsEmpty();

        public static bool IsNull(this string text) => text == null;

        public static bool IsNumber(this string text) => int.TryParse(text, out _);

        public static int ToInt(this string text) => int.TryParse(text, out var value) ? value : 0;

        public static int ToInt(this bool value) => value ? 1 : 0;

        public static string StripHTML(this string html) => Regex.Replace(html ?? "", "<[^>]*>", "");
    }
}

namespace Obsalin.Library
{
    public static class StringHelper
    {
        /// <summary>
        /// The text between the first start and the end that follows it, or "" when either is missing.
        /// </summary>
        public static string GetBetween(string text, string start, string end)
        {
            var from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            var to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : text.Substring(from, to - from);
        }

        public static string Left(this string text, int length) => text.Substring(0, Math.Min(Math.Max(length, 0), text.Length));

        public static string Right(this string text, int length) => text.Substring(text.Length - Math.Min(Math.Max(length, 0), text.Length));

        public static string[] Split(this string text, string separator, StringSplitOptions options) => text.Split(new[] { separator }, options);

        public static string EncryptRSA(this string text, string key)
        {
            using (var rsa = Rsa(key))
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), true));
        }

        public static string DecryptRSA(this string text, string key)
        {
            using (var rsa = Rsa(key))
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(text), true));
        }

        /// <summary>
        /// The RSA key kept on this machine in a key container named after the key ("" takes the default name).
        /// </summary>
        static RSACryptoServiceProvider Rsa(string key)
        {
            return new RSACryptoServiceProvider(new CspParameters { KeyContainerName = key == "" ? "Obsalin" : key });
        }
    }
}
