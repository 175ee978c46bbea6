using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Provides extension methods for WebControls to enable "defaulter" behavior.
    /// </summary>
    public static class Defaulter
    {
        /// <summary>
        /// Configures a TextBox to support "defaulter" behavior, where the "true value" of a textbox is
        /// determined by the default text supplied by this method. When the input field is focused, the 
        /// default text disappears. If no text is supplied when the input field loses focus, the default
        /// text returns.
        /// </summary>
        /// <param name="textBox">The text box for with the defaulter behavior.</param>
        public static void SetDefaulterText(this TextBox textBox)
        {
            // Uses the literal text "default" as the default text.
            SetDefaulterText(textBox, "default");
        }

        /// <summary>
        /// Configures a TextBox to support "defaulter" behavior, where the "true value" of a textbox is
        /// determined by the default text supplied by this method. When the input field is focused, the 
        /// default text disappears. If no text is supplied when the input field loses focus, the default
        /// text returns.
        /// </summary>
        /// <param name="textBox">The text box for with the defaulter behavior.</param>
        /// <param name="defaultText">The text that is displayed in the input field by default.</param>
        public static void SetDefaulterText(this TextBox textBox, string defaultText)
        {
            if (textBox == null)
                throw new ArgumentNullException("textBox");

            // Each call adds another PreRender handler, and the checks run at PreRender rather
            // than here. The startup script is keyed by ClientID, so for one box only the first
            // registration in a request takes effect.
            textBox.PreRender += delegate(object s, EventArgs e)
            {
                var textControl = (TextBox)s;

                // By PreRender the box must be on a page, and that page must implement
                // IClientResourceManagerHost.
                if (textControl.Page == null)
                    throw new InvalidOperationException("This control is not associated with any Page.");

                // The plugin script is included before the call to it is registered. defaultText
                // is JavaScript-string encoded for the single-quoted argument.
                if (textControl.Page is ClientResources.IClientResourceManagerHost)
                    ((ClientResources.IClientResourceManagerHost)textControl.Page).IncludeScript(ClientResources.TalroVelCR.inedojq.inedojq_defaulter);
                else
                    throw new InvalidOperationException("The Control's Page is not an IClientResourceManagerHost.");

                // A TextBox renders no children, so the call is registered with the page, which
                // writes it after the box, at the end of the form.
                textControl.Page.ClientScript.RegisterStartupScript(
                    typeof(Defaulter),
                    textControl.ClientID,
                    string.Format(
                        "$('#{0}').inedojq_defaulter('{1}');",
                        textControl.ClientID,
                        HttpUtility4.JavaScriptStringEncode(defaultText)
                    ),
                    true);
            };
        }
    }
}
