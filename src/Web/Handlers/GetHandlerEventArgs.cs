using System;
using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Contains event data for the <see cref="DynamicHttpHandling.BeforeGetHandler"/> and <see cref="DynamicHttpHandling.AfterGetHandler"/> events.
    /// </summary>
    public sealed class GetHandlerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public GetHandlerParams Params { get; set; }
        /// <summary>
        /// Gets or sets the handler.
        /// </summary>
        public Handler Handler { get; set; }
        /// <summary>
        /// Gets or sets the HTTP handler.
        /// </summary>
        public IHttpHandler HttpHandler { get; set; }
    }
}
