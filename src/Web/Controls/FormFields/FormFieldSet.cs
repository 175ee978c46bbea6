/*
 * An abstract control that holds a list of form fields and an optional description. Both are kept
 * as this control's children, and derived classes decide how they render.
 */
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public abstract class FormFieldSet : Control
    {
        private FormFieldSetDescription _Description;

        public FormFieldSet()
        {
            this.FormFields = new ControlCollection<FormField>(this);
        }

        public ControlCollection<FormField> FormFields { get; private set; }
        public FormFieldSetDescription Description
        {
            get { return _Description; }
            set
            {
                // The old description is removed from Controls before the new one is added, so
                // reassigning leaves a single description child. Assigning null only removes the
                // current one.
                if (_Description != null)
                    this.Controls.Remove(_Description);
                
                _Description = value;
                if (_Description != null)
                    this.Controls.Add(_Description);
            }
        }
    }
}
