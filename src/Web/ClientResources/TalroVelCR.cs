using System.Collections.Generic;
using System.IO;
using System.Web.UI;

namespace Privobex.Web.ClientResources
{
    /// <summary>
    /// Holds the client resources embedded in this library.
    /// </summary>
    public static class TalroVelCR
    {
        /// <summary>
        /// The library's jQuery plugins; the page supplies jQuery itself.
        /// </summary>
        public static class inedojq
        {
            /// <summary>
            /// The defaulter plugin: a text box shows its default text while it is empty.
            /// </summary>
            public static readonly IClientResource inedojq_defaulter = new EmbeddedScript("Privobex.Web.ClientResources.inedojq_defaulter.js");
        }

        /// <summary>
        /// A script embedded in this assembly, rendered inside a script element.
        /// </summary>
        private sealed class EmbeddedScript : IClientResource
        {
            private readonly string resourceName;

            public EmbeddedScript(string resourceName)
            {
                this.resourceName = resourceName;
            }

            public IEnumerable<ResourceVersion> GetCompatibleVersions(ClientResourceManager resourceManager)
            {
                return new[] { ResourceVersion.Version1, ResourceVersion.Version2 };
            }

            public IEnumerable<IClientResource> GetDependencies(ClientResourceManager resourceManager)
            {
                return new IClientResource[0];
            }

            public void Render(HtmlTextWriter writer, ClientResourceManager resourceManager)
            {
                using (var reader = new StreamReader(typeof(TalroVelCR).Assembly.GetManifestResourceStream(this.resourceName)))
                {
                    writer.Write("<script type=\"text/javascript\">");
                    writer.Write(reader.ReadToEnd());
                    writer.Write("</script>");
                }
            }
        }
    }
}
