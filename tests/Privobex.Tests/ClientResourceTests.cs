/*
 * Checks ClientResourceManager with stub resources whose rendering writes only their name, so the
 * rendered text shows which resources were included and in what order.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using Privobex.Web.ClientResources;
using Xunit;

namespace Privobex.Tests
{
    public class ClientResourceTests
    {
        private sealed class Host : IClientResourceManagerHost
        {
            public ResourceVersion TargetClientScriptVersion { get; set; }
            public void IncludeScript(IClientResource script)
            {
            }
        }

        private sealed class Script : IClientResource
        {
            private readonly string name;
            private readonly IClientResource[] dependencies;
            /// <summary>
            /// Public so a test can change which versions a script claims; Version1 alone by
            /// default.
            /// </summary>
            public ResourceVersion[] Versions = { ResourceVersion.Version1 };

            public Script(string name, params IClientResource[] dependencies)
            {
                this.name = name;
                this.dependencies = dependencies;
            }

            public IEnumerable<ResourceVersion> GetCompatibleVersions(ClientResourceManager resourceManager) { return this.Versions; }
            public IEnumerable<IClientResource> GetDependencies(ClientResourceManager resourceManager) { return this.dependencies; }
            public void Render(HtmlTextWriter writer, ClientResourceManager resourceManager) { writer.Write(this.name); }
        }

        /// <summary>
        /// Renders the manager's resources into a string.
        /// </summary>
        private static string Render(ClientResourceManager manager)
        {
            var text = new StringWriter();
            manager.Render(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void ManagerIncludesDependenciesFirstAndEachOnce()
        {
            var a = new Script("a");
            var b = new Script("b", a);
            var manager = new ClientResourceManager(new Host { TargetClientScriptVersion = ResourceVersion.Version1 });

            // Including c first includes b, which first includes a; c then skips a as already
            // present and is added last. The later Include of b does nothing, giving "abc".
            manager.Include(new Script("c", b, a));
            manager.Include(b);

            Assert.Equal("abc", Render(manager));
        }

        [Fact]
        public void ManagerRefusesAResourceIncompatibleWithTheHostVersion()
        {
            var manager = new ClientResourceManager(new Host { TargetClientScriptVersion = ResourceVersion.Version2 });

            // The script supports only Version1 while the host targets Version2, so Include throws
            // before adding it, and nothing renders.
            Assert.Throws<System.InvalidOperationException>(() => manager.Include(new Script("a")));
            Assert.Equal("", Render(manager));
        }
    }
}
