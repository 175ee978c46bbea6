/*
 * Host contract that exposes the targeted client script version and accepts client resources to
 * include.
 */
namespace Privobex.Web.ClientResources
{
    public interface IClientResourceManagerHost
    {
        ResourceVersion TargetClientScriptVersion { get; }
        void IncludeScript(IClientResource script);
    }
}
