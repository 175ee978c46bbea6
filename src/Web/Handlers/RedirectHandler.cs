using System.Web;

namespace Privobex.Web.Handlers
{
    public sealed class RedirectHandler : Handler
    {
        private readonly string url;
        /// <summary>
        /// Defaults to a permanent redirect when the one-argument constructor is used.
        /// </summary>
        private readonly bool permanent = true;

        public RedirectHandler(string url)
        {
            this.url = url;
        }
        public RedirectHandler(string url, bool permanent)
        {
            this.url = url;
            this.permanent = permanent;
        }

        /// <summary>
        /// Redirect sets 302 and leaves the response open, so the status set after it applies:
        /// a permanent handler turns it into 301.
        /// </summary>
        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            return new DelegatingHttpHandler(
                context =>
                {
                    context.Response.Redirect(url, false);
                    if (this.permanent)
                        context.Response.StatusCode = 301;
                },
                false
            );
        }

    }
}
