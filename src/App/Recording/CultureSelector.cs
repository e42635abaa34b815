/*
 * Chooses a culture for the current thread from a request's Accept-Language header and stores it
 * in a thread-static field; SelectCultureName maps the first tag starting with vi or en to vi-VN
 * or en-US.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using System.Globalization;
using System.Linq;

namespace App.Recording
{
    public static class CultureSelector
    {
        /// <summary>
        /// Each thread holds its own value, so a thread where ApplyRequestCulture never assigned it
        /// reads null.
        /// </summary>
        [ThreadStatic]
        public static CultureInfo CurrentCulture;

        public static void ApplyRequestCulture(HttpRequest request)
        {
            // When this check fails, CurrentCulture keeps whatever value this thread already held.
            if (request.GetTypedHeaders().AcceptLanguage != null)
            {
                // Follows the Accept-Language header
                CurrentCulture = CultureInfo.CreateSpecificCulture(SelectCultureName(request.GetTypedHeaders().AcceptLanguage.Select(v => v.Value.Value)));
            }
        }

        /// <summary>
        /// Tags are tried in the order given, not by quality weight, so an en tag listed after a vi
        /// tag loses; an empty list or no match falls back to vi-VN.
        /// </summary>
        public static string SelectCultureName(IEnumerable<string> acceptedLanguages)
        {
            foreach (var acceptedLanguage in acceptedLanguages)
            {
                if (acceptedLanguage.StartsWith("vi", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "vi-VN";
                }
                if (acceptedLanguage.StartsWith("en", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "en-US";
                }
            }
            return "vi-VN";
        }
    }
}
