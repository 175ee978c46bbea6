/*
 * Base for HTTP modules that exposes the application's pipeline events as overridable no-op
 * methods, each receiving the HttpApplication that raised the event. Init wires the hooks, and
 * BeginFirstRequest additionally runs once, on the first BeginRequest seen.
 */
using System;
using System.Web;

namespace Privobex.Web
{
    public abstract class PrivobexHttpModule : IHttpModule
    {
        /// <summary>
        /// Static on this non-generic base, so the flag is shared by every instance of every
        /// derived module: BeginFirstRequest runs once per application domain in total, not once
        /// per module type.
        /// </summary>
        private static bool firstRequest = true;
        private static readonly object @lock = new object();

        private void Initialize(HttpApplication app)
        {
            app.BeginRequest += (s, e) => this.BeginRequest((HttpApplication)s);
            app.AuthenticateRequest += (s, e) => this.AuthenticateRequest((HttpApplication)s);
            app.AuthorizeRequest += (s, e) => this.AuthorizeRequest((HttpApplication)s);
            app.PostMapRequestHandler += (s, e) => this.PostMapRequestHandler((HttpApplication)s);
            app.EndRequest += (s, e) => this.EndRequest((HttpApplication)s);
            app.Error += (s, e) => this.Error((HttpApplication)s);

            // Subscribed after the BeginRequest hook, so on the first request BeginRequest runs
            // before BeginFirstRequest; the hook runs inside the lock, so concurrent first
            // requests wait for it to finish.
            app.BeginRequest += delegate(object s, EventArgs e)
                {
                    lock (@lock)
                    {
                        if (!firstRequest)
                            return;

                        firstRequest = false;
                        this.BeginFirstRequest((HttpApplication)s);
                    }
                };
        }

        protected virtual void BeginRequest(HttpApplication app)
        {
        }
        protected virtual void BeginFirstRequest(HttpApplication app)
        {
        }
        protected virtual void AuthenticateRequest(HttpApplication app)
        {
        }
        protected virtual void AuthorizeRequest(HttpApplication app)
        {
        }
        protected virtual void PostMapRequestHandler(HttpApplication app)
        {
        }
        protected virtual void EndRequest(HttpApplication app)
        {
        }
        protected virtual void Error(HttpApplication app)
        {
        }

        void IHttpModule.Dispose()
        {
        }
        void IHttpModule.Init(HttpApplication context)
        {
            this.Initialize(context);
        }
    }
}
