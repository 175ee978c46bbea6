using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents the parameters used when the <see cref="GetHandlerDelegate"/> is called.
    /// </summary>
    public sealed class GetHandlerParams
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetHandlerParams"/> class.
        /// </summary>
        /// <param name="context">See <see cref="Context"/>.</param>
        /// <param name="requestType">See <see cref="RequestType"/>.</param>
        /// <param name="url">See <see cref="Url"/>.</param>
        /// <param name="pathTranslated">See <see cref="PathTranslated"/>.</param>
        public GetHandlerParams(HttpContext context, string requestType, string url, string pathTranslated)
        {
            // Values are stored as given, without null checks, and cannot change afterwards.
            // Mapping rules read Url and RequestType, and Handler.Wrap passes all four unchanged
            // to a wrapped IHttpHandlerFactory.
            this.Context = context;
            this.RequestType = requestType;
            this.Url = url;
            this.PathTranslated = pathTranslated;
        }

        /// <summary>
        /// Gets the 'HttpContext' of the request.
        /// </summary>
        public HttpContext Context { get; private set; }
        /// <summary>
        /// Gets the verb of the request, such as 'GET', 'HEAD', etc.
        /// </summary>
        public string RequestType { get; private set; }
        /// <summary>
        /// Gets url and query string data for the request.
        /// </summary>
        public string Url { get; private set; }
        /// <summary>
        /// Gets absolute, physical path to the requested resource.
        /// </summary>
        public string PathTranslated { get; private set; }
    }
}
