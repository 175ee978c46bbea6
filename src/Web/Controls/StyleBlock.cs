using System.Web.UI;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Represents a control that renders a <style /> tag.
    /// </summary>
    public sealed class StyleBlock : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StyleBlock"/> class.
        /// </summary>
        public StyleBlock()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleBlock"/> class.
        /// </summary>
        /// <param name="scriptText">CSS rules.</param>
        public StyleBlock(string scriptText)
        {
            // Same result as setting ScriptText after the parameterless constructor.
            this.ScriptText = scriptText;
        }

        /// <summary>
        /// Gets or sets the CSS rules.
        /// </summary>
        public string ScriptText { get; set; }

        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the control content.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteLine(@"<style type=""text/css"">");
            // ScriptText is written verbatim with no encoding, between the tags on its own line; a
            // null value leaves an empty line there.
            writer.WriteLine(this.ScriptText);
            writer.WriteLine("</style>");
        }
    }
}
