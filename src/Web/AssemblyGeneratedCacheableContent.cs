using System;
using System.Globalization;
using System.Web;

namespace Privobex.Web
{
    /// <summary>
    /// Provides HTTP caching for content that changes only when an assembly changes.
    /// </summary>
    public static class AssemblyGeneratedCacheableContent
    {
        /// <summary>
        /// Sets public caching of the response with the specified Last-Modified time and ETag. When
        /// the request shows that the client already holds this content, answers 304 Not Modified.
        /// </summary>
        /// <param name="context">Context of the current request.</param>
        /// <param name="lastModified">Time the content last changed.</param>
        /// <param name="eTag">Entity tag of the content.</param>
        /// <returns>True if 304 Not Modified was sent and no content should be written; otherwise false.</returns>
        public static bool EnableCaching(HttpContext context, DateTime lastModified, string eTag)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            var response = context.Response;
            response.Cache.SetCacheability(HttpCacheability.Public);
            response.Cache.SetLastModified(lastModified);
            response.Cache.SetETag(eTag);

            // HTTP dates carry whole seconds only.
            var lastModifiedSeconds = new DateTime(lastModified.Ticks - lastModified.Ticks % TimeSpan.TicksPerSecond, lastModified.Kind).ToUniversalTime();

            DateTime ifModifiedSince;
            bool notModified = string.Equals(context.Request.Headers["If-None-Match"], eTag, StringComparison.Ordinal)
                || (DateTime.TryParse(context.Request.Headers["If-Modified-Since"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out ifModifiedSince)
                    && ifModifiedSince >= lastModifiedSeconds);

            if (!notModified)
                return false;

            response.StatusCode = 304;
            response.SuppressContent = true;
            return true;
        }
    }
}
