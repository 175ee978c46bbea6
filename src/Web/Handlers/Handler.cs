using System;
using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents an HTTP Handler.
    /// </summary>
    public abstract class Handler
    {
        /// <summary>
        /// Wraps an HTTP Handler
        /// </summary>
        /// <param name="httpHandler">Handler to wrap.</param>
        /// <returns></returns>
        public static Handler Wrap(IHttpHandler httpHandler)
        {
            if (httpHandler == null)
                throw new ArgumentNullException("httpHandler");

            // The same instance is returned for every request, whatever its IsReusable says.
            return new DelegatingHandler((args) => httpHandler);
        }
        /// <summary>
        /// Wraps an HTTP Handler Factory
        /// </summary>
        /// <param name="httpHandlerFactory">Handler Factory to wrap.</param>
        /// <returns></returns>
        public static Handler Wrap(IHttpHandlerFactory httpHandlerFactory)
        {
            if (httpHandlerFactory == null)
                throw new ArgumentNullException("httpHandlerFactory");
            // The factory is asked on every request; its ReleaseHandler is never called here.
            return new DelegatingHandler((args) => httpHandlerFactory.GetHandler(args.Context, args.RequestType, args.Url, args.PathTranslated));
        }
        /// <summary>
        /// Wraps a Type that implements IHttpHandler or IHttpHandlerFactory, or inherits from <see cref="Handler"/>
        /// </summary>
        /// <param name="handlerType">Type that implements IHttpHandler or IHttpHandlerFactory, or inherits from <see cref="Handler"/></param>
        /// <returns></returns>
        public static Handler Wrap(Type handlerType)
        {
            if (handlerType == null)
                throw new ArgumentNullException("handlerType");

            // Checked in this order, so a type that is both a factory and a handler is wrapped as
            // a factory. Private constructors are allowed, and the one instance is created now,
            // not per request.
            if (typeof(Handler).IsAssignableFrom(handlerType))
                return (Handler)Activator.CreateInstance(handlerType, true);

            if (typeof(IHttpHandlerFactory).IsAssignableFrom(handlerType))
                return Handler.Wrap((IHttpHandlerFactory)Activator.CreateInstance(handlerType, true));

            if (typeof(IHttpHandler).IsAssignableFrom(handlerType))
                return Handler.Wrap((IHttpHandler)Activator.CreateInstance(handlerType, true));

            throw new ArgumentException("handlerType must be IHttpHandlerFactory or IHttpHandler");
        }

        /// <summary>
        /// Gets the HTTP Handler.
        /// </summary>
        /// <param name="args">Parameters to use.</param>
        /// <returns></returns>
        public abstract IHttpHandler GetHttpHandler(GetHandlerParams args);
        /// <summary>
        /// Converts this <see cref="Handler"/> into an <see cref="IHttpHandlerFactory"/>.
        /// </summary>
        /// <returns></returns>
        public IHttpHandlerFactory ToHttpHandlerFactory()
        {
            // The factory keeps a reference to this handler and calls it for every request.
            return new DelegatingHttpHandlerFactory((args) => this.GetHttpHandler(args));
        }

        /// <summary>
        /// Releases the current <see cref="IHttpHandler"/>.
        /// </summary>
        /// <param name="handler"><see cref="IHttpHandler"/> to release if it implements the <see cref="IDisposable"/> interface and should be disposed.</param>
        protected virtual void ReleaseHandler(IHttpHandler handler)
        {
        }
    }
}
