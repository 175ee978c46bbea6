using System;

namespace Privobex.Web.PageFree
{
    /// <summary>
    /// Allows specifying a redirect for a PageFree page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class AlternateUrlAttribute : Attribute
    {
        public string AlternateUrl { get; private set; }
        public RedirectTypes RedirectType { get; private set; }

        public AlternateUrlAttribute(string alternateUrl) : this(alternateUrl, RedirectTypes.None) { }
        /// <summary>
        /// RedirectType None serves the page at this address; any other value redirects to the
        /// page's canonical URL.
        /// </summary>
        public AlternateUrlAttribute(string alternateUrl, RedirectTypes redirectType)
        {
            this.AlternateUrl = alternateUrl;
            this.RedirectType = redirectType;
        }

        public enum RedirectTypes
        {
            /// <summary>
            /// Don't redirect, simply open the page at the alternate URL.
            /// </summary>
            None = 0,
            /// <summary>
            /// Values match the HTTP status codes, so a non-None value doubles as the status to
            /// send.
            /// </summary>
            Permanent = 301,
            Temporary = 307
        }
    }
}
