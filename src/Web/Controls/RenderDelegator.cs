/*
 * A control whose whole output comes from a supplied callback. It renders nothing while not
 * visible.
 */
using System;
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public class RenderDelegator : Control
    {
        public delegate void RenderHandler(HtmlTextWriter writer);
        /// <summary>
        /// Protected so that derived classes can call the callback inside their own wrapping
        /// markup.
        /// </summary>
        protected RenderHandler renderDelegate;
        
        public RenderDelegator(RenderHandler del)
        {
            if (del == null)
                throw new ArgumentNullException("del");
            
            this.renderDelegate = del;
        }
        
        protected override void Render(HtmlTextWriter writer)
        {
            if (!this.Visible)
                return;
            
            this.renderDelegate(writer);
        }
    }
}
