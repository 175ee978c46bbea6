/*
 * Passes the tag name "div" to the Element base constructor and adds nothing else.
 */
using System.Web.UI;

namespace Privobex.Web.Controls.SimpleHtml
{
    public class Div : Element
    {
        public Div() 
            : base("div") 
        { 
        }
    }
}
