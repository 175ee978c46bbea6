/*
 * Contract for a client-side resource. Given the resource manager, it lists the versions it is
 * compatible with and the resources it depends on, and renders itself as HTML.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace Privobex.Web.ClientResources
{
    public interface IClientResource
    {
        IEnumerable<ResourceVersion> GetCompatibleVersions(ClientResourceManager resourceManager);
        IEnumerable<IClientResource> GetDependencies(ClientResourceManager resourceManager);
        void Render(HtmlTextWriter writer, ClientResourceManager resourceManager);
    }
}
