/*
 * Checks that a module derived from PrivobexHttpModule sees each pipeline event in order and its
 * first-request hook once. The test writes a temporary application folder with the assemblies and
 * a web.config, has ASP.NET build an application domain over it, and calls into that domain
 * through Host. Inside it, RecordingModule appends events to a static list and registers a handler
 * that writes the list as the response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Privobex.Web;
using Privobex.Web.Handlers;
using Xunit;

namespace Privobex.Tests
{
    /// <summary>
    /// Runs requests through ASP.NET's own pipeline, in an application domain that ASP.NET makes
    /// over an application folder whose web.config registers the module and the handler factory.
    /// </summary>
    public class PipelineTests
    {
        public sealed class RecordingModule : PrivobexHttpModule
        {
            /// <summary>
            /// Static, so it lives in the hosted domain and keeps the events of every request that
            /// domain serves.
            /// </summary>
            public static readonly List<string> Events = new List<string>();

            protected override void BeginFirstRequest(HttpApplication app)
            {
                Events.Add("first");
                // The handler writes the events so far, before this request's "end" is recorded.
                DynamicHttpHandling.AddHandler(args => args.Url == "/events" ? new DelegatingHttpHandler(c => c.Response.Write(string.Join(",", Events)), false) : null);
            }
            protected override void BeginRequest(HttpApplication app) { Events.Add("begin"); }
            protected override void AuthenticateRequest(HttpApplication app) { Events.Add("authenticate"); }
            protected override void AuthorizeRequest(HttpApplication app) { Events.Add("authorize"); }
            protected override void PostMapRequestHandler(HttpApplication app) { Events.Add("map"); }
            protected override void EndRequest(HttpApplication app) { Events.Add("end"); }
        }

        /// <summary>
        /// Built by ApplicationHost in the hosted domain; MarshalByRefObject lets the test call Get
        /// across the domain boundary.
        /// </summary>
        public sealed class Host : MarshalByRefObject
        {
            public string Get(string page)
            {
                var output = new StringWriter();
                var request = new Request(page, output);
                HttpRuntime.ProcessRequest(request);
                // ProcessRequest can return before the response ends, so Get waits up to 30
                // seconds for EndOfRequest before reading the output.
                request.Done.WaitOne(TimeSpan.FromSeconds(30));
                return output.ToString();
            }
        }

        private sealed class Request : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Request(string page, TextWriter output) : base(page, "", output) { }
            public override void EndOfRequest() { base.EndOfRequest(); this.Done.Set(); }
        }

        [Fact]
        public void ModuleGetsEachEventAndTheFirstRequestOnce()
        {
            var app = Path.Combine(Path.GetTempPath(), "privobex-pipeline-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(app, "bin"));
            // Copied into bin so the hosted domain can load RecordingModule, Host and the module's
            // base class.
            foreach (var assembly in new[] { typeof(Host).Assembly, typeof(PrivobexHttpModule).Assembly })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(assembly.Location)), Path.Combine(app, "bin", Path.GetFileName(assembly.Location)));
            // Clearing the handler list sends every path to DynamicHttpHandling.
            File.WriteAllText(Path.Combine(app, "web.config"),
                "<configuration><system.web><httpHandlers><clear /><add verb=\"*\" path=\"*\" type=\"Privobex.Web.Handlers.DynamicHttpHandling, Privobex\" /></httpHandlers>" +
                "<httpModules><add name=\"Recording\" type=\"" + typeof(RecordingModule).AssemblyQualifiedName + "\" /></httpModules></system.web></configuration>");
            try
            {
                var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", app);

                // "begin" is expected before "first", and no "end" yet, since the handler runs
                // before EndRequest.
                Assert.Equal("begin,first,authenticate,authorize,map", host.Get("events"));
                // The second request adds the first one's "end" and no second "first".
                Assert.Equal("begin,first,authenticate,authorize,map,end,begin,authenticate,authorize,map", host.Get("events"));
            }
            finally
            {
                Directory.Delete(app, true);
            }
        }
    }
}
