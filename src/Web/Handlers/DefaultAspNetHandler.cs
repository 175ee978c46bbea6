/*
 * Reproduces a default ASP.NET mapping from requests to handlers as a HandlerMap, and
 * GetHttpHandler passes each request to it. The constructor registers rules from the most specific
 * down to a rule that matches every request: forbidden source and config extensions come first,
 * then exact '.axd' paths, other '.axd' files, '.aspx', '.asmx' and disallowed verbs.
 * SystemHandlerTypes supplies the System.Web handler types, found by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.Handlers;
using System.Web.UI;
using Privobex.Web.Handlers.Mapping;

namespace Privobex.Web.Handlers
{
    internal sealed class DefaultAspNetHandler : Handler
    {
        private HandlerMap _map = new HandlerMap();

        /// <summary>
        /// Sets two private static fields of AssemblyResourceLoader to the same value by
        /// reflection. A field this runtime lacks is skipped by the null-conditional call instead
        /// of throwing. DynamicHttpHandling calls this whenever UseDefaultAspNetHandlers is set.
        /// </summary>
        internal static void SetAssemblyResourceLoaderChecks(bool fieldValue)
        {
            // Only the fields that this runtime's AssemblyResourceLoader has are set.
            typeof(AssemblyResourceLoader).GetField("_handlerExistenceChecked", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, fieldValue);
            typeof(AssemblyResourceLoader).GetField("_handlerExists", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, fieldValue);
        }

        /// <summary>
        /// Handler.Wrap throws ArgumentNullException for a null type, so construction fails if any
        /// looked-up System.Web type other than the script factory is absent.
        /// </summary>
        public DefaultAspNetHandler()
        {
            // Replicate these Default Handlers https://github.com/mono/mono/blob/master/mcs/class/System.Web/System.Web/HttpRuntime.cs#L1567
            _map.MapHandler(new ExtensionMappingRule(".asax", ".ascx", ".master", ".skin", ".browser", ".sitemap", ".config", ".cs", ".csproj", ".vb", ".vbproj", ".webinfo", ".licx", ".resx", ".resources", ".mdb", ".vjsproj", ".java", ".jsl", ".ldb", ".ad", ".dd", ".ldd", ".sd", ".cd", ".adprototype", ".lddprototype", ".sdm", ".sdmDocument", ".mdf", ".ldf", ".exclude", ".refresh", ".rules", ".aspq", ".cshtm", ".cshtml", ".vbhtm", ".vbhtml"), Handler.Wrap(SystemHandlerTypes.HttpForbiddenHandlerType));
            // The whole Url is compared, ignoring case, so '/dir/WebResource.axd' misses this rule
            // and '/dir/trace.axd' misses the next one. Both still match the '.axd' extension rule
            // below.
            _map.MapHandler(new DelegatingMappingRule((args) => string.Equals(args.Url, "/WebResource.axd", StringComparison.OrdinalIgnoreCase)), Handler.Wrap(typeof(AssemblyResourceLoader)));
            _map.MapHandler(new DelegatingMappingRule((args) => string.Equals(args.Url, "/trace.axd", StringComparison.OrdinalIgnoreCase)), Handler.Wrap(typeof(TraceHandler)));
            _map.MapHandler(new ExtensionMappingRule(".axd"), Handler.Wrap(SystemHandlerTypes.HttpNotFoundHandlerType));
            _map.MapHandler(new ExtensionMappingRule(".aspx"), Handler.Wrap(typeof(PageHandlerFactory)));
            _map.MapHandler(new ExtensionMappingRule(".asmx"), Handler.Wrap(SystemHandlerTypes.ScriptHandlerFactoryType));
            // Matches any verb other than GET, HEAD and POST after upper-casing, so 'put' becomes
            // 'PUT' and goes to the method-not-allowed handler. RequestType must not be null here.
            _map.MapHandler(new DelegatingMappingRule((args) => !(new List<string>() { 
                    "GET",
                    "HEAD",
                    "POST"
                }.Contains(args.RequestType.ToUpper()))), Handler.Wrap(SystemHandlerTypes.HttpMethodNotAllowedHandler));
            _map.MapHandler(new DelegatingMappingRule((args) => true), Handler.Wrap(SystemHandlerTypes.StaticFileHandler));
        }

        /// <summary>
        /// Gets an HTTP handler.
        /// </summary>
        /// <param name="args">The <see cref="GetHandlerParams"/> to use.</param>
        /// <returns></returns>
        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            return _map.GetHttpHandler(args);
        }

        private static class SystemHandlerTypes
        {
            /// <summary>
            /// Looks the name up in the assembly that defines IHttpHandler. Assembly.GetType
            /// returns null for a name it cannot find.
            /// </summary>
            private static Type getWebType(string typeName)
            {
                return typeof(IHttpHandler).Assembly.GetType(typeName);
            }

            public static readonly Type HttpForbiddenHandlerType = getWebType("System.Web.HttpForbiddenHandler");
            public static readonly Type HttpNotFoundHandlerType = getWebType("System.Web.HttpNotFoundHandler");
            /// <summary>
            /// Tries the System.Web.Extensions script factory first, then the System.Web.Services
            /// web-service factory, then the not-found handler. When neither factory assembly
            /// loads, '.asmx' requests get a not-found response.
            /// </summary>
            public static readonly Type ScriptHandlerFactoryType = Type.GetType("System.Web.Script.Services.ScriptHandlerFactory, System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") ?? Type.GetType("System.Web.Services.Protocols.WebServiceHandlerFactory, System.Web.Services, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a") ?? getWebType("System.Web.HttpNotFoundHandler");
            public static readonly Type SimpleHandlerFactoryType = getWebType("System.Web.UI.SimpleHandlerFactory");
            public static readonly Type HttpMethodNotAllowedHandler = getWebType("System.Web.HttpMethodNotAllowedHandler");
            public static readonly Type StaticFileHandler = getWebType("System.Web.StaticFileHandler");
        }
    }
}
