/*
 * Dispatches to handlers by rule: MapHandler records rule/handler pairs in registration order and
 * rejects nulls. GetHandlersEnumerator yields, in that same order, each handler whose rule accepts
 * the lookup parameters. The same handler may be mapped more than once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Privobex.Web.Handlers.Mapping
{
    public class HandlerMap : MulticastHandler
    {
        private List<MappedHandler> _mappedHandlers = new List<MappedHandler>();

        public virtual void MapHandler(IHandlerMappingRule rule, Handler handler)
        {
            if (rule == null)
                throw new ArgumentNullException("rule");
            if (handler == null)
                throw new ArgumentNullException("handler");

            _mappedHandlers.Add(new MappedHandler { _handler = handler, _rule = rule });
        }

        protected sealed override IEnumerator<Handler> GetHandlersEnumerator(GetHandlerParams args)
        {
            // Matches are copied into a new list, so mapping more handlers while a caller
            // enumerates does not disturb the enumeration.
            var items = new List<Handler>();
            foreach (var h in _mappedHandlers)
                if (h._rule.CanGetHandler(args))
                    items.Add(h._handler);

            return items.GetEnumerator();
        }

        private struct MappedHandler
        {
            public Handler _handler;
            public IHandlerMappingRule _rule;
        }
    }
}
