/*
 * Extension methods on ASP.NET's ControlCollection that add controls, literals and generic HTML
 * elements, and search a control tree for controls of a given type. Most of the adders return the
 * same collection, so calls can be chained, for example panel.Controls.Add(a, b).AddLiteral("x").
 * Find yields the direct matches at one level before it descends into any child.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Privobex.Web.Controls
{
    public static class CExtensions
    {
        /// <summary>
        /// Adds the controls in argument order. A null element, or a control whose own Controls is
        /// this collection, stops the loop with an exception. Controls added before that element
        /// stay added.
        /// </summary>
        public static ControlCollection Add(this ControlCollection toControl, params Control[] controls)
        {
            if (toControl == null)
                throw new ArgumentNullException("toControl");
            if (controls == null)
                throw new ArgumentNullException("controls");

            foreach (var c in controls)
            {
                if (c == null)
                    throw new ArgumentNullException("controls", "All elements of controls must be not null");
                // Compares only the control's own child collection, so this check rejects a
                // control being added directly to itself.
                if (object.ReferenceEquals(c.Controls, toControl))
                    throw new InvalidOperationException("Cannot add control to itself");

                toControl.Add(c);
            }

            return toControl;
        }
        public static ControlCollection AddLiteral(this ControlCollection toControl, string literalFormatString, params object[] formatArgs)
        {
            if (toControl == null)
                throw new ArgumentNullException("toControl");

            // With no format arguments the string is used verbatim, so text with braces such as
            // "{x}" never reaches string.Format and cannot raise FormatException. With arguments,
            // ("{0} items", 3) becomes "3 items".
            toControl.Add(new LiteralControl((formatArgs == null || formatArgs.Length == 0) ? literalFormatString : string.Format(literalFormatString, formatArgs)));

            return toControl;
        }

        /// <summary>
        /// The inner HTML is written exactly as given, with no encoding.
        /// </summary>
        public static ControlCollection AddHtml(this ControlCollection toControl, string tagName, string innerHtml)
        {
            toControl.Add(new HtmlGenericControl { TagName = tagName, InnerHtml = innerHtml });
            return toControl;
        }
        /// <summary>
        /// HtmlGenericControl HTML-encodes InnerText, so "a&lt;b" renders as "a&amp;lt;b".
        /// </summary>
        public static ControlCollection AddHtmlEncoded(this ControlCollection toControl, string tagName, string innerText)
        {
            toControl.Add(new HtmlGenericControl { TagName = tagName, InnerText = innerText });
            return toControl;
        }

        /// <summary>
        /// The delegate is called once, and its result is checked for null before it reaches the
        /// collection.
        /// </summary>
        public static ControlCollection Add(this ControlCollection toControl, Func<Control> createControlDelegate)
        {
            var c = createControlDelegate();
            if (c == null)
                throw new InvalidOperationException("createControlDelegate returned null");

            toControl.Add(c);
            return toControl;
        }

        /// <summary>
        /// Passes each item straight to the collection without the per-item null and self checks of
        /// Add. It returns nothing, so it cannot be chained.
        /// </summary>
        public static void AddRange(this ControlCollection toControl, IEnumerable<Control> controls)
        {
            if (toControl == null)
                throw new ArgumentNullException("toControl");
            if (controls == null)
                throw new ArgumentNullException("controls");

            foreach (var c in controls)
                toControl.Add(c);
        }

        /// <summary>
        /// Matching uses "as", so subclasses of TControl count, and a control that matches still
        /// has its own children searched. Example: children A (a TextBox) and B (a Panel holding
        /// TextBox C) yield A first and then C.
        /// </summary>
        public static IEnumerable<TControl> Find<TControl>(this ControlCollection controls) where TControl : Control
        {
            if (controls == null)
                throw new ArgumentNullException("controls");

            foreach (Control control in controls)
            {
                var c = control as TControl;
                if (c != null)
                    yield return c;
            }
            foreach (Control control in controls)
            {
                if (control.Controls.Count > 0)
                {
                    foreach (var c in Find<TControl>(control.Controls))
                        yield return c;
                }
            }
        }
    }
}
