using System;
using System.Collections.Generic;

namespace BraveZa.Droid
{
    public static class UriExtensionMethods
    {
        /// <summary>
        /// Splits on '&amp;' then '='; a later duplicate key overwrites an earlier one, and values
        /// are not URL-decoded.
        /// </summary>
        public static Dictionary<string, string> SimpleGetQueryParameters(this Uri uri)
        {
            Dictionary<string, string> queryParams = new Dictionary<string, string> 
			();
            foreach (string queryString in uri.Query.Trim(new char[] { '?' }).Split(new char[] { '&' }))
            {
                string[] queryPair = queryString.Split(new char[] { '=' });
                // A pair with no '=' (or an empty query) has no second element and is skipped;
                // text after a second '=' is dropped.
                if (queryPair.Length > 1)
                    queryParams[queryPair[0]] = queryPair[1];
            }
            return queryParams;
        }
    }
}
