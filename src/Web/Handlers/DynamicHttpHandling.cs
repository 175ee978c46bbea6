using System.Web;
using Privobex.Web.Handlers.Mapping;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents an HTTP Handler Factory that supports dynamically plugging in handlers.
    /// </summary>
    public sealed class DynamicHttpHandling : IHttpHandlerFactory
    {
        private static HandlerMap _addedhandlers = new HandlerMap();

        /// <summary>
        /// Order matters: plugged-in handlers are tried first, then delegate URLs, then the ASP.NET
        /// defaults. _addedhandlers must stay declared above this field because static initializers
        /// run in textual order.
        /// </summary>
        private static HandlerList _handlers = new HandlerList(
            // Check Plugged in handlers
            _addedhandlers,

            // Check delegate Handlers
            DynamicDelegateHandler.Instance,

            // Check if the defaults are enabled, and add the Asp.Net Handler if so.
            new ConditionalHandler(
                (args) => UseDefaultAspNetHandlers,
                new DefaultAspNetHandler()
            )
        );

        private static bool _UseDefaultAspNetHandlers = false;

        /// <summary>
        /// Gets or sets a value indicating whether the DynamicHttpHandler mimics the default ASP.NET behavior.
        /// </summary>
        public static bool UseDefaultAspNetHandlers
        {
            get { return _UseDefaultAspNetHandlers; }
            set
            {
                _UseDefaultAspNetHandlers = value;
                // Keeps AssemblyResourceLoader's private flags in step with this setting.
                DefaultAspNetHandler.SetAssemblyResourceLoaderChecks(value);
            }
        }

        /// <summary>
        /// Gets the dynamically generated url to reference a ProcessRequestDelegate from outside this application.
        /// </summary>
        /// <param name="del">Delegate being checked.</param>
        /// <returns></returns>
        public static string GetProcessRequestDelegateUrl(ProcessRequestDelegate del)
        {
            return DynamicDelegateHandler.GetDelegateUrl(del);
        }

        /// <summary>
        /// Gets a value indicating whether this request was made via a ProcessRequestDelegate.
        /// </summary>
        /// <param name="ctx">The <see cref="HttpContext"/> of the request.</param>
        /// <returns></returns>
        public static bool IsProcessRequestDelegatedRequest(HttpContext ctx)
        {
            return DynamicDelegateHandler.IsDelegated(ctx);
        }
        /// <summary>
        /// Adds a handler.
        /// </summary>
        /// <param name="handler">The <see cref="Handler"/> to add.</param>
        public static void AddHandler(Handler handler)
        {
            // Without a rule the handler is consulted for every request.
            AddHandler(Mapping.AlwaysExecuteMappingRule.Instance, handler);
        }
        /// <summary>
        /// Adds a handler in the form of delegate.
        /// </summary>
        /// <param name="handlerDelegate">The <see cref="GetHandlerDelegate"/> to add.</param>
        public static void AddHandler(GetHandlerDelegate handlerDelegate)
        {
            AddHandler(new DelegatingHandler(handlerDelegate));
        }
        /// <summary>
        /// Adds a handler with a mapping rule.
        /// </summary>
        /// <param name="rule">The <see cref="Mapping.IHandlerMappingRule"/> that determines whether this handler should execute.</param>
        /// <param name="handler">The <see cref="Handler"/> to add.</param>
        public static void AddHandler(Mapping.IHandlerMappingRule rule, Handler handler)
        {
            if (rule == null)
                throw new System.ArgumentNullException("rule");
            if (handler == null)
                throw new System.ArgumentNullException("handler");

            // Goes into the map that is checked ahead of delegate URLs and the defaults.
            _addedhandlers.MapHandler(rule, handler);
        }
        /// <summary>
        /// Adds a handler with a mapping rule delegate.
        /// </summary>
        /// <param name="ruleDelegate">The <see cref="CanGetHandlerDelegate"/> that determines whether this handler should execute.</param>
        /// <param name="handler">The <see cref="Handler"/> to add.</param>
        public static void AddHandler(CanGetHandlerDelegate ruleDelegate, Handler handler)
        {
            AddHandler(new Mapping.DelegatingMappingRule(ruleDelegate), handler);
        }
        /// <summary>
        /// Adds a handler as a delegate with a mapping rule delegate.
        /// </summary>
        /// <param name="ruleDelegate">The <see cref="CanGetHandlerDelegate"/> that determines whether this delegate should be called.</param>
        /// <param name="handlerDelegate">The <see cref="GetHandlerDelegate"/> that will be called for the supplied HTTP request.</param>
        public static void AddHandler(CanGetHandlerDelegate ruleDelegate, GetHandlerDelegate handlerDelegate)
        {
            AddHandler(new Mapping.DelegatingMappingRule(ruleDelegate), new DelegatingHandler(handlerDelegate));
        }

        /// <summary>
        /// Occurs before <see cref="GetHandler"/> is processed.
        /// </summary>
        public static event System.EventHandler<GetHandlerEventArgs> BeforeGetHandler;
        /// <summary>
        /// Occurs after <see cref="GetHandler"/> is processed.
        /// </summary>
        public static event System.EventHandler<GetHandlerEventArgs> AfterGetHandler;

        IHttpHandler IHttpHandlerFactory.GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            var args = new GetHandlerEventArgs() { Params = new GetHandlerParams(context, requestType, url, pathTranslated) };

            // A BeforeGetHandler subscriber may supply a Handler or an IHttpHandler; a non-null
            // result is returned at once and AfterGetHandler is not raised.
            if (BeforeGetHandler != null)
            {
                BeforeGetHandler(this, args);
                if (args.Handler != null)
                    args.HttpHandler = args.Handler.GetHttpHandler(args.Params);
                if (args.HttpHandler != null)
                    return args.HttpHandler;   
            }

            // Reached with no subscribers or when they produced nothing; this overwrites any
            // HttpHandler they set.
            args.HttpHandler = _handlers.GetHttpHandler(args.Params);

            // AfterGetHandler subscribers may replace args.HttpHandler, and whatever they leave,
            // including null, is returned.
            if (AfterGetHandler != null)
                AfterGetHandler(this, args);

            return args.HttpHandler;
        }

        /// <summary>
        /// Handlers are not pooled, so there is nothing to release.
        /// </summary>
        void IHttpHandlerFactory.ReleaseHandler(IHttpHandler handler)
        {
        }
    }
}
