/*
 * Two web helpers: Hash signs a request's parameters (SHA-256, lower-case hex, of the
 * "key=value" pairs joined with '&'), and Count tells how many handlers a restart chain holds (0
 * for none).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace JiniUtilities
{
    public static class WebExtensions
    {
        /// <summary>
        /// With sortKeys the pairs are taken in ordinal key order, otherwise in the dictionary's order.
        /// </summary>
        public static string Hash(this IDictionary<string, object> parameters, bool sortKeys)
        {
            IEnumerable<string> keys = sortKeys ? parameters.Keys.OrderBy(k => k, StringComparer.Ordinal) : parameters.Keys;
            string text = string.Join("&", keys.Select(k => k + "=" + parameters[k]));
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        public static int Count(this RestartDelegate restart)
        {
            return restart == null ? 0 : restart.GetInvocationList().Length;
        }
    }
}
