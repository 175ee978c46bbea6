/*
 * Renders the set as a fieldset with an optional legend and heading, followed by its form fields.
 * The CSS class also marks whether this set is the last child of its parent.
 */
using System;
using System.Web;
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public class StyledFormFieldSet : FormFieldSet
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (!this.Visible)
                return;

            string cssClass = "formFieldGroup";
            // Example: for the third of three children, index 2 equals 3 - 1, so the class becomes
            // "formFieldGroup formFieldGroupLast".
            if (this.Parent.Controls.IndexOf(this) == this.Parent.Controls.Count - 1)
                cssClass += " formFieldGroupLast";

            writer.WriteLine("<fieldset id=\"{1}\" class=\"{0}\">", cssClass, this.ClientID);
            // Heading is encoded but Html is written raw. Neither is written when Heading is
            // empty, even if Html has content.
            if (this.Description != null && !string.IsNullOrEmpty(this.Description.Heading))
            {
                writer.WriteLine("<legend>{0}</legend>", HttpUtility.HtmlEncode(Description.Heading));
                writer.WriteLine("<div class=\"heading\">{0}</div>", this.Description.Html);
            }
            writer.WriteLine("  <div class=\"formFields\">");
            // Only FormFields are rendered, not Controls, so the description child is not written
            // a second time.
            foreach (FormField formField in this.FormFields)
                formField.RenderControl(writer);
            writer.WriteLine("  </div>");
            writer.WriteLine("</fieldset>");
        }
    }
}
