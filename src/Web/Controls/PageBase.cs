/*
 * A page base that lets a control built in code fill a named content template. It does this by
 * wrapping the control as an ITemplate.
 */
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public abstract class PageBase : Page
    {
        protected void AddContentTemplate(string templateName, Control templateControl)
        {
            base.AddContentTemplate(templateName, new SimpleTemplateWrapper(templateControl));
        }
        
        private class SimpleTemplateWrapper : ITemplate
        {
            private Control _controlToWrap;

            public SimpleTemplateWrapper(Control controlToWrap)
            {
                _controlToWrap = controlToWrap;
            }
            
            /// <summary>
            /// Adds the same wrapped instance on every call rather than creating a new control.
            /// </summary>
            void ITemplate.InstantiateIn(Control container)
            {
                container.Controls.Add(_controlToWrap);
            }
        }
    }
}
