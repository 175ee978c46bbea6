/*
 * Holds a heading and an HTML body. Text is the decoded view of Html, so setting Text to "a<b"
 * stores Html as "a&lt;b".
 */
using System.Web;
using System.Web.UI;

namespace Privobex.Web.Controls.FormFields
{
    public class FormFieldSetDescription : Control, ITextControl
    {
        public string Heading { get; set; }

        public string Text
        {
            get { return HttpUtility.HtmlDecode(this.Html); }
            set { this.Html = HttpUtility.HtmlEncode(value); }
        }

        public string Html { get; set; }
    }
}
