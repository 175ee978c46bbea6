/*
 * A literal that HTML-encodes its text and turns line breaks into <br/> tags.
 */
using System;
using System.Web;
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public class HtmlEncodedLiteral : LiteralControl
    {
        public HtmlEncodedLiteral(){ }
        public HtmlEncodedLiteral(string text)
            : base(text) { }

        protected override void Render(HtmlTextWriter output)
        {
            string html = HttpUtility.HtmlEncode(this.Text ?? string.Empty) ?? string.Empty;
            // CRLF is collapsed first, so "a\r\nb" becomes "a<br/>b" rather than keeping a stray
            // \r. A lone \r is left unchanged.
            html = html.Replace("\r\n", "\n");
            html = html.Replace("\n", "<br/>");
            
            output.Write(html);
        }
    }
}
