using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Represents a base class for tables that conform to the project 'hudson' styling conventions.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StyledTableBase<T> : Table where T : StyledTableBase<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StyledTableBase&lt;T&gt;"/> class.
        /// </summary>
        public StyledTableBase()
        {
        }

        /// <summary>
        /// Renders this control to the specified HTML writer.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the control content.</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The base call writes the class attribute when CssClass is set, so the fallback class
            // is added only when CssClass is empty and at most one class attribute is written.
            base.AddAttributesToRender(writer);
            if (string.IsNullOrEmpty(this.CssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "styled-table");
        }
        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the control content.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }
        /// <summary>
        /// Adds a <see cref="TableHeaderRow"/> to the StyledTable.
        /// </summary>
        /// <returns></returns>
        public T AddHeaderRow()
        {
            this.Rows.Add(new TableHeaderRow());
            // T is the concrete subclass (StyledTable passes itself), so this cast lets chained
            // calls keep the derived type.
            return (T)this;
        }
        /// <summary>
        /// Adds a <see cref="TableHeaderCell"/> to the last <see cref="TableRow"/> in the StyledTable.
        /// </summary>
        /// <param name="cellText">Text to add to the <see cref="TableHeaderCell"/></param>
        /// <returns></returns>
        public T AddHeaderCell(string cellText)
        {
            // Text is wrapped in an HtmlEncodedLiteral rather than added as raw markup; pass
            // controls to the other overload for markup.
            return this.AddHeaderCell(new HtmlEncodedLiteral(cellText));
        }
        /// <summary>
        /// Adds a <see cref="TableHeaderCell"/> to the last <see cref="TableRow"/> in the StyledTable.
        /// </summary>
        /// <param name="contents">Controls to add to the <see cref="TableHeaderCell"/></param>
        /// <returns></returns>
        public T AddHeaderCell(params Control[] contents)
        {
            // Cells always go to the last row, so AddHeaderRow or AddRow must be called first,
            // otherwise this throws.
            if (this.Rows.Count == 0)
                throw new InvalidOperationException("No Rows.");

            // The row's type is not checked, so a header cell can be appended to an ordinary row
            // and an ordinary cell to a header row.
            this.Rows[this.Rows.Count - 1].Cells.Add(NewTableCell(true, contents));

            return (T)this;
        }
        /// <summary>
        /// Adds a <see cref="TableRow"/> to the StyledTable.
        /// </summary>
        /// <returns></returns>
        public T AddRow()
        {
            this.Rows.Add(new TableRow());
            return (T)this;
        }
        /// <summary>
        /// Adds a <see cref="TableCell"/> to the last <see cref="TableRow"/> in the StyledTable.
        /// </summary>
        /// <param name="cellText">Text to add to the <see cref="TableCell"/></param>
        /// <returns></returns>
        public T AddCell(string cellText)
        {
            return this.AddCell(new HtmlEncodedLiteral(cellText));
        }
        /// <summary>
        /// Adds a <see cref="TableCell"/> to the last <see cref="TableRow"/> in the StyledTable.
        /// </summary>
        /// <param name="contents">Controls to add to the <see cref="TableCell"/></param>
        /// <returns></returns>
        public T AddCell(params Control[] contents)
        {
            if (this.Rows.Count == 0)
                throw new InvalidOperationException("No Rows.");

            this.Rows[this.Rows.Count - 1].Cells.Add(NewTableCell(false, contents));

            return (T)this;
        }
        /// <summary>
        /// Gets the last cell added to the table.
        /// </summary>
        public TableCell LastCell
        {
            get
            {
                var row = this.LastRow;
                // Null when the table has no rows or when its last row has no cells yet.
                return (row != null && row.Cells.Count > 0) ? row.Cells[row.Cells.Count - 1] : null;
            }
        }
        /// <summary>
        /// Edits the last cell added to the table in a callback method.
        /// </summary>
        /// <param name="editLastCellMethod">Callback method.</param>
        /// <returns></returns>
        public T EditLastCell(Action<TableCell> editLastCellMethod)
        {
            if (editLastCellMethod == null)
                throw new ArgumentNullException("editLastCellMethod");

            // The callback is still invoked when LastCell is null and must handle that case.
            editLastCellMethod(this.LastCell);

            return (T)this;
        }
        /// <summary>
        /// Generates multiple controls to fit within a single <see cref="TableCell"/>.
        /// </summary>
        /// <param name="contents">Controls to wrap within the <see cref="TableCell"/>.</param>
        /// <returns></returns>
        public static TableCell NewTableCell(params Control[] contents)
        {
            return NewTableCell(false, contents);
        }
        /// <summary>
        /// Generates multiple controls to fit within a single <see cref="TableCell"/> or <see cref="TableHeaderCell"/>.
        /// </summary>
        /// <param name="header">If true, wrap controls within a <see cref="TableHeaderCell"/>.</param>
        /// <param name="contents">Controls to wrap within the <see cref="TableCell"/>.</param>
        /// <returns></returns>
        public static TableCell NewTableCell(bool header, params Control[] contents)
        {
            // Both kinds are returned as TableCell; only the rendered element differs, th for a
            // header and td otherwise.
            var td = header ? (TableCell)new TableHeaderCell() : new TableCell();

            td.Controls.Add(contents);

            return td;
        }
        /// <summary>
        /// Gets the last row added to the table.
        /// </summary>
        public TableRow LastRow
        {
            // Null on an empty table, which LastCell relies on.
            get { return this.Rows.Count > 0 ? this.Rows[this.Rows.Count - 1] : null; }
        }
    }
}
