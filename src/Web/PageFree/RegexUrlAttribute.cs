/*
 * Declares a regex route for a page class. The root URL and the pattern are joined into one
 * anchored expression, which the page handler validates and matches against request URLs.
 */
using System;

namespace Privobex.Web.PageFree
{
    /// <summary>
    /// Allows specifying a Regex-match of a PageFree page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class RegexUrlAttribute : Attribute
    {
        public RegexUrlAttribute(string rootUrl, string matchExpression)
        {
            this.RootUrl = rootUrl;
            this.MatchExpression = matchExpression;
        }

        public string RootUrl { get; private set; }
        public string MatchExpression { get; private set; }
        public string FullExpression
        {
            get
            {
                var expression = this.MatchExpression;
                if (!expression.EndsWith("$"))
                    expression += "$";
                // For example, root "/blog/" and pattern "\d+" give "^/blog/\d+$". The root is not
                // escaped, so a dot in it matches any character.
                return "^" + this.RootUrl + expression;
            }
        }
    }
}
