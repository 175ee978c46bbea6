/*
 * Adapts a GetHandlerDelegate to IHttpHandlerFactory. GetHandler packs its four arguments into a
 * GetHandlerParams and returns the delegate's result unchanged, null included, while
 * ReleaseHandler does nothing. Handler.ToHttpHandlerFactory builds one of these around its own
 * GetHttpHandler.
 */
using System;
using System.Web;

namespace Privobex.Web.Handlers
{
    internal class DelegatingHttpHandlerFactory : IHttpHandlerFactory
    {
        private GetHandlerDelegate _getHandler;

        public DelegatingHttpHandlerFactory(GetHandlerDelegate getHandler)
        {
            if (getHandler == null)
                throw new ArgumentNullException("getHandler");

            _getHandler = getHandler;
        }

        IHttpHandler IHttpHandlerFactory.GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return _getHandler(new GetHandlerParams(context, requestType, url, pathTranslated));
        }

        void IHttpHandlerFactory.ReleaseHandler(IHttpHandler handler)
        {
        }
    }
}
