/*
 * A control that writes ScriptText unencoded inside a script element. A null ScriptText leaves
 * only a blank line between the tags.
 */
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public sealed class JavascriptBlock : Control
    {
        public JavascriptBlock() { }
        public JavascriptBlock(string scriptText)
        {
            ScriptText = scriptText;
        }

        public string ScriptText { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteLine("<script type=\"text/javascript\">");
            writer.WriteLine(ScriptText);
            writer.WriteLine("</script>");
        }
    }
}
