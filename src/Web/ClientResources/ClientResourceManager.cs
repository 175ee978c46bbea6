using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Privobex.Web.ClientResources
{
    /// <summary>
    /// Collects the client resources that a page includes, each once and after its dependencies,
    /// and renders them in that order.
    /// </summary>
    public sealed class ClientResourceManager
    {
        private readonly IClientResourceManagerHost host;
        private readonly List<IClientResource> included = new List<IClientResource>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientResourceManager"/> class.
        /// </summary>
        /// <param name="host">Page whose target version the resources must be compatible with.</param>
        public ClientResourceManager(IClientResourceManagerHost host)
        {
            if (host == null)
                throw new ArgumentNullException("host");

            this.host = host;
        }

        /// <summary>
        /// Includes the specified resource, after its dependencies, unless it is already included.
        /// </summary>
        /// <param name="resource">Resource to include.</param>
        public void Include(IClientResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");
            if (this.included.Contains(resource))
                return;
            if (!resource.GetCompatibleVersions(this).Contains(this.host.TargetClientScriptVersion))
                throw new InvalidOperationException("The resource is not compatible with version " + this.host.TargetClientScriptVersion + ".");

            foreach (var dependency in resource.GetDependencies(this))
                this.Include(dependency);

            this.included.Add(resource);
        }

        /// <summary>
        /// Renders the included resources in the order they were included.
        /// </summary>
        /// <param name="writer">Writer that receives the resources.</param>
        public void Render(HtmlTextWriter writer)
        {
            foreach (var resource in this.included)
                resource.Render(writer, this);
        }
    }
}
