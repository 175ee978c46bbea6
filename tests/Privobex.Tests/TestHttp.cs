using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web;

namespace Privobex.Tests
{
    /// <summary>
    /// Makes an HttpContext for a request, as ASP.NET would hand it to a handler.
    /// </summary>
    internal static class TestHttp
    {
        public static HttpContext Context(string path, string query = "", params string[] headerNamesAndValues)
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(new StringWriter()));
            context.Request.Browser = new HttpBrowserCapabilities { Capabilities = new Hashtable() };
            var headers = context.Request.Headers;
            // The request's headers are read-only outside a real host.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(headers, false);
            for (int i = 0; i < headerNamesAndValues.Length; i += 2)
                headers.Add(headerNamesAndValues[i], headerNamesAndValues[i + 1]);
            return context;
        }

        public static string Output(HttpContext context)
        {
            context.Response.Flush();
            return context.Response.Output.ToString();
        }
    }
}
