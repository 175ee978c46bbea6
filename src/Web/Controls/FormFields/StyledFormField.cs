/*
 * Renders a field as an outer div carrying the control's client id. Inside are a label div and a
 * contents div that holds the child controls.
 */
using System.Web;
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public class StyledFormField : FormField
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + this.ClientID + "\">");
            writer.WriteLine("<div class=\"label\">");
            // The label is HTML-encoded. When LabelText is empty, the label div is still written,
            // just without a label element.
            if (!string.IsNullOrEmpty(this.LabelText))
                writer.WriteLine("  <label>{0}</label>", HttpUtility.HtmlEncode(this.LabelText));
            writer.WriteLine("</div>");
            writer.WriteLine("<div class=\"contents\">");
            foreach (Control c in this.Controls)
                c.RenderControl(writer);
            writer.WriteLine("</div>");
            writer.WriteLine("</div>");
        }
    }
}
