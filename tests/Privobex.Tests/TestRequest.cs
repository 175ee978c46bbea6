using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Privobex.Tests
{
    /// <summary>
    /// A request as a web server hands it to ASP.NET, recording the status, headers and body
    /// that the response sends.
    /// </summary>
    internal sealed class TestRequest : SimpleWorkerRequest
    {
        private readonly MemoryStream body = new MemoryStream();
        private readonly NameValueCollection requestHeaders = new NameValueCollection();

        public readonly NameValueCollection ResponseHeaders = new NameValueCollection();
        public readonly HttpContext Context;
        public int Status;

        public TestRequest(string path, string query = "", params string[] headerNamesAndValues)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'), query, TextWriter.Null)
        {
            for (int i = 0; i < headerNamesAndValues.Length; i += 2)
                this.requestHeaders.Add(headerNamesAndValues[i], headerNamesAndValues[i + 1]);

            this.Context = new HttpContext(this);
            this.Context.Request.Browser = new HttpBrowserCapabilities { Capabilities = new Hashtable() };
        }

        /// <summary>
        /// Runs the handler as the host does: Response.End aborts the handler's work there, and
        /// the host goes on to send the response.
        /// </summary>
        public string Run(IHttpHandler handler)
        {
            typeof(HttpContext).GetMethod("BeginTimeoutPossible", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.Context, null);
            try
            {
                handler.ProcessRequest(this.Context);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            return this.Finish();
        }

        /// <summary>
        /// Sends the response as the server does at the end of the request, and returns its body.
        /// </summary>
        public string Finish()
        {
            this.Context.Response.Flush();
            return Encoding.UTF8.GetString(this.Bytes);
        }

        public byte[] Bytes
        {
            get { return this.body.ToArray(); }
        }

        public override string GetKnownRequestHeader(int index)
        {
            return this.requestHeaders[GetKnownRequestHeaderName(index)];
        }

        public override string MapPath(string virtualPath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('/'));
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            this.Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            this.ResponseHeaders[GetKnownResponseHeaderName(index)] = value;
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            this.ResponseHeaders[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            this.body.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            this.body.Write(File.ReadAllBytes(filename), (int)offset, (int)length);
        }
    }
}
