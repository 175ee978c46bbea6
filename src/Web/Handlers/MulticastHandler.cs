using System;
using System.Collections.Generic;
using System.Web;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents a <see cref="Handler"/> that iterates through the returned items and returns the first not null.
    /// </summary>
    public abstract class MulticastHandler : Handler
    {
        /// <summary>
        /// Must be overridden to return an enumerator to all handlers that should be ran.
        /// </summary>
        /// <param name="args">The parameters of the relevant HTTP Request</param>
        /// <returns></returns>
        protected abstract IEnumerator<Handler> GetHandlersEnumerator(GetHandlerParams args);
        /// <summary>
        /// Sealed modification to <see cref="Handler.GetHttpHandler"/> method.
        /// </summary>
        /// <param name="args">The parameters of the relevant HTTP Request</param>
        /// <returns></returns>
        public sealed override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            var en = this.GetHandlersEnumerator(args);

            // A null enumerator is treated as a subclass error, not as an empty set.
            if (en == null)
                throw new InvalidOperationException("GetHandlersEnumerator() returned null");

            // Handlers are asked in enumeration order and the first non-null result wins, so later
            // ones are not called. An empty enumeration returns null.
            while (en.MoveNext())
            {
                var handler = en.Current.GetHttpHandler(args);
                if (handler != null)
                    return handler;
            }

            return null;
        }
    }
}
