/*
 * Assembles a URL from a base, path segments and query pairs. ToString appends each UrlArguments
 * item, URL-encoded, as a slash-separated segment, then the query pairs, with only their values
 * encoded. Example: "/items" with segments "a b" and "c" and query id=5 gives "/items/a+b/c?id=5".
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Privobex.Web.HttpArgs
{
    public sealed class PageFreeUrlBuilder
    {
        private List<string> urlArgs = new List<string>();
        private Dictionary<string, string> queryArgs = new Dictionary<string, string>();

        public PageFreeUrlBuilder(string pageUrl)
        {
            this.PageUrl = pageUrl;
        }
        public string PageUrl { get; private set; }
        public IList<string> UrlArguments { get { return urlArgs; } }
        public IDictionary<string, string> QueryArguments { get { return queryArgs; } }
        public override string ToString()
        {
            // With nothing added, the base URL is returned as is, so no trailing slash or '?'
            // appears.
            if (UrlArguments.Count == 0 && QueryArguments.Count == 0)
                return PageUrl;

            var sb = new StringBuilder(PageUrl);
            if (UrlArguments.Count > 0)
            {
                // Avoids a double slash when PageUrl already ends in one; an empty PageUrl gets a
                // leading slash.
                if (sb.Length == 0 || sb[sb.Length - 1] != '/')
                    sb.Append('/');

                foreach (var arg in UrlArguments)
                {
                    sb.Append(HttpUtility.UrlEncode(arg));
                    sb.Append('/');
                }
                sb.Length -= 1; // Remove the last "/"
            }
            if (QueryArguments.Count > 0)
            {
                sb.Append('?');
                foreach (var pair in QueryArguments)
                {
                    sb.Append(pair.Key);
                    sb.Append('=');
                    sb.Append(HttpUtility.UrlEncode(pair.Value));
                    sb.Append('&');
                }
                sb.Length -= 1; // Remove the last "&"
            }

            return sb.ToString();
            
        }
    }
}
