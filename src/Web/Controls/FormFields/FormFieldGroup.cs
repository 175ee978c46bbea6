/*
 * A control that renders its children inside a "form-field-group" div. Sets added through
 * FormFieldSets become its children, so base.Render writes them.
 */
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public class FormFieldGroup : Control
    {
        public ControlCollection<FormFieldSet> FormFieldSets { get; private set; }
        
        public FormFieldGroup()
        {
            // Passing this control as the parent makes each set added here a child of this group.
            this.FormFieldSets = new ControlCollection<FormFieldSet>(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"form-field-group\">");
            base.Render(writer);
            writer.Write("</div>");
        }
    }
}
