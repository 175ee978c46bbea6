using System.Web;
using Privobex.Web;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;

namespace WebExample
{
    /// <summary>
    /// Sets up the application's handlers on its first request.
    /// </summary>
    public sealed class ExampleModule : PrivobexHttpModule
    {
        protected override void BeginFirstRequest(HttpApplication app)
        {
            DynamicHttpHandling.UseDefaultAspNetHandlers = true;
            DynamicHttpHandling.AddHandler(new PageFreeHandler(typeof(ExampleModule).Assembly));
        }
    }
}
