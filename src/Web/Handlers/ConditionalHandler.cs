using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents an HTTP handler wrapper that is only executed when a delegate evaluate as true
    /// </summary>
    public sealed class ConditionalHandler : Handler
    {
        private Handler _handler;
        private CanGetHandlerDelegate _canGetHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalHandler"/> class.
        /// </summary>
        /// <param name="canGetHandlerDelegate">Delegate to conditionally check whether to get the handler.</param>
        /// <param name="handler">Handler to be inspected.</param>
        public ConditionalHandler(CanGetHandlerDelegate canGetHandlerDelegate, Handler handler)
        {
            // Both arguments are required up front so GetHttpHandler needs no null checks.
            if (canGetHandlerDelegate == null)
                throw new System.ArgumentNullException("canGetHandlerDelegate");
            if (handler == null)
                throw new System.ArgumentNullException("handler");

            _canGetHandler = canGetHandlerDelegate;
            _handler = handler;
        }

        /// <summary>
        /// Gets the HTTP handler.
        /// </summary>
        /// <param name="args">The <see cref="GetHandlerParams"/> to use.</param>
        /// <returns></returns>
        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            // The predicate runs on every request, so it may read state that changes at run time;
            // returning null lets an enclosing MulticastHandler try the next handler.
            if (_canGetHandler(args))
                return _handler.GetHttpHandler(args);
            else
                return null;
        }
    }
}
