using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents an HTTP handler delegate and exposes a method to invoke that delegate.
    /// </summary>
    public sealed class DelegatingHandler : Handler
    {
        private GetHandlerDelegate _getHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatingHandler"/> class.
        /// </summary>
        /// <param name="getHandlerDelegate">The delegate to use.</param>
        public DelegatingHandler(GetHandlerDelegate getHandlerDelegate)
        {
            if (getHandlerDelegate == null)
                throw new System.ArgumentNullException("getHandlerDelegate");

            _getHandler = getHandlerDelegate;
        }

        /// <summary>
        /// Gets the HTTP handler
        /// </summary>
        /// <param name="args">The <see cref="GetHandlerParams"/> to use.</param>
        /// <returns></returns>
        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            // The delegate's result is returned as is; a null result means this handler does not
            // serve the request and lets an enclosing list move on.
            return _getHandler(args);
        }
    }
}
