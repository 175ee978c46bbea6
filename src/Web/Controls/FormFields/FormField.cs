/*
 * An abstract control that carries a label text, leaving label and child rendering to derived
 * classes.
 */
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public abstract class FormField : Control
    {
        public string LabelText { get; set; }
    }
}
