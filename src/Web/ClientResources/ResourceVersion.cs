namespace Privobex.Web.ClientResources
{
    /// <summary>
    /// Names a version of the client scripts that a page targets.
    /// </summary>
    public enum ResourceVersion
    {
        Version1 = 1,
        Version2 = 2
    }
}
