/*
 * Renders the set as a one-row, two-cell table. The left cell holds the description heading and
 * HTML, and the right cell holds the form fields.
 */
using System.Web;
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public class StyledTwoColumnFormFieldSet : FormFieldSet
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (!this.Visible)
                return;

            writer.WriteLine("<table id=\"{0}\" class=\"twocol-form-field-set\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\">", this.ClientID);
            writer.WriteLine("  <tr>");
            writer.WriteLine("    <td class=\"description\">");
            // The heading appears only when it is non-empty, but Html is written whenever a
            // Description exists. With no Description, WriteLine(null) writes only a line break.
            if (this.Description != null && !string.IsNullOrEmpty(this.Description.Heading))
                writer.WriteLine("      <div class=\"heading\">{0}</div>", HttpUtility.HtmlEncode(Description.Heading));
            
            writer.WriteLine("      <div class=\"contents\">");
            writer.WriteLine(this.Description != null ? this.Description.Html : null);
            writer.WriteLine("      </div>");
            writer.WriteLine("    </td>");
            writer.WriteLine("    <td class=\"form-fields\">");

            // Only FormFields are rendered, so the description child is not written again as raw
            // output.
            foreach (FormField formField in this.FormFields)
                formField.RenderControl(writer);

            writer.WriteLine("    </td>");
            writer.WriteLine("  </tr>");
            writer.WriteLine("</table>");
        }
    }
}
