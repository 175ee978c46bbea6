using System;
using System.Collections.Generic;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents a collection of HTTP Handlers.
    /// </summary>
    public sealed class HandlerList : MulticastHandler
    {
        private List<Handler> _handlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerList"/> class.
        /// </summary>
        public HandlerList()
        {
            _handlers = new List<Handler>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerList"/> class.
        /// </summary>
        /// <param name="handlers">Collection to copy items from.</param>
        public HandlerList(IEnumerable<Handler> handlers)
        {
            // The constructors copy items without the null and duplicate checks that AddHandler
            // applies.
            _handlers = new List<Handler>(handlers);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerList"/> class.
        /// </summary>
        /// <param name="handlers">Collection to copy items from.</param>
        public HandlerList(params Handler[] handlers)
        {
            _handlers = new List<Handler>(handlers);
        }

        /// <summary>
        /// Adds a handler.
        /// </summary>
        /// <param name="handler">Handler to add.</param>
        public void AddHandler(Handler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            // Each handler may appear only once; membership is decided by Equals.
            if (_handlers.Contains(handler))
                throw new ArgumentException("handler already added");

            _handlers.Add(handler);
        }
        /// <summary>
        /// Removes a handler.
        /// </summary>
        /// <param name="handler">Handler to remove.</param>
        public void RemoveHandler(Handler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            if (!_handlers.Contains(handler))
                throw new ArgumentException("handler has not been added");

            _handlers.Remove(handler);
        }
        /// <summary>
        /// Gets the handlers.
        /// </summary>
        /// <param name="args">Parameters to use.</param>
        /// <returns></returns>
        protected override IEnumerator<Handler> GetHandlersEnumerator(GetHandlerParams args)
        {
            // The live list is returned, so handlers are tried in insertion order and must not be
            // added or removed during a lookup.
            return _handlers.GetEnumerator();
        }
    }
}
