using System.Web.UI;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Renders client-side code inside of <script type='text/javascript'></script> elements.
    /// </summary>
    public class RenderClientScriptDelegator : RenderDelegator
    {
        public RenderClientScriptDelegator(RenderHandler del)
            : base(del) { }

        /// <summary>
        /// Base render method wrapped in SCRIPT elements.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Writes nothing when hidden. The delegate must write script text only, since its
            // output goes inside the script element.
            if (!this.Visible)
                return;

            writer.Write("<script type='text/javascript'>");
            this.renderDelegate(writer);
            writer.Write("</script>");
        }
    }
}
