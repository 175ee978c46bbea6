using System;

namespace Privobex.Web.PageFree
{
    /// <summary>
    /// Specifies the canonical relative URL for a PageFree page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CanonicalUrlAttribute : Attribute
    {
        /// <summary>
        /// Looked up with exact, case-sensitive string comparison against the request URL.
        /// </summary>
        public CanonicalUrlAttribute(string canonicalUrl)
        {
            this.CanonicalUrl = canonicalUrl;
        }

        public string CanonicalUrl { get; private set; }
    }
}
