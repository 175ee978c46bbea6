using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Privobex.Web.ClientResources;

namespace Privobex.Tests
{
    /// <summary>
    /// A page that hosts client resources, as a page of an application using the controls would.
    /// </summary>
    internal sealed class HostPage : Page, IClientResourceManagerHost
    {
        private readonly ClientResourceManager manager;
        private readonly Control[] content;

        public HostPage(params Control[] content)
        {
            this.manager = new ClientResourceManager(this);
            this.content = content;
        }

        public ResourceVersion TargetClientScriptVersion { get { return ResourceVersion.Version1; } }

        public void IncludeScript(IClientResource script)
        {
            this.manager.Include(script);
        }

        /// <summary>
        /// Runs the page's whole life cycle and returns its HTML.
        /// </summary>
        public string Run()
        {
            // Where ASP.NET would have set up the application.
            System.AppDomain.CurrentDomain.SetData(".appPath", System.AppDomain.CurrentDomain.BaseDirectory);
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            var request = new TestRequest("/page");
            HttpContext.Current = request.Context;
            this.ProcessRequest(request.Context);
            return request.Finish();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var form = new HtmlForm();
            this.Controls.Add(form);
            foreach (var control in this.content)
                form.Controls.Add(control);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            this.manager.Render(writer);
        }
    }
}
