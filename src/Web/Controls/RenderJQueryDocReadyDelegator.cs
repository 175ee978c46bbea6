using System.Web.UI;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Renders client-side code inside of JQuery $(document).ready(function(){}) statement, 
    /// inside of <script type='text/javascript'></script> elements.
    /// </summary>
    public class RenderJQueryDocReadyDelegator : RenderClientScriptDelegator
    {
        public RenderJQueryDocReadyDelegator(RenderHandler del)
            : base(del) { }

        /// <summary>
        /// Base client script render method wrapped in a Jquery $(document).ready function.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Writes its own script wrapper instead of calling the base. The delegate's output
            // becomes the body of the ready function, so it must be valid statements there.
            if (!this.Visible)
                return;

            writer.Write("<script type='text/javascript'>");
            writer.Write("$(function(){");
            this.renderDelegate(writer);
            writer.Write("});");
            writer.Write("</script>");
        }
    }
}
