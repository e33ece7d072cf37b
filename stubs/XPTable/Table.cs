// Stand-in for the XPTable table control, written from MainForm's calls: a header, rows drawn at
// the model's row height, one selected row, a vertical scroll bar, and cell click events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using XPTable.Events;

namespace XPTable.Models
{
    public class Table : Control, ISupportInitialize
    {
        readonly VScrollBar scroll = new VScrollBar();
        Row selected;

        public Table()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            scroll.Dock = DockStyle.Right;
            scroll.Visible = false;
            scroll.ValueChanged += delegate { Invalidate(); };
            Controls.Add(scroll);
            HeaderFont = Font;
            NoItemsText = "";
        }

        public event CellMouseEventHandler CellClick;
        public event CellMouseEventHandler CellDoubleClick;
        public event CellButtonEventHandler CellButtonClicked;

        public Color AlternatingRowColor { get; set; }
        public Color GridColor { get; set; }
        /// <summary>
        /// FullRowSelect and SortedColumnBackColor are stored but never read. Here the whole row is
        /// always selected and no column is tinted, where XPTable can select single cells and
        /// colour the sorted column.
        /// </summary>
        public bool FullRowSelect { get; set; }
        public Font HeaderFont { get; set; }
        public bool HideSelection { get; set; }
        public string NoItemsText { get; set; }
        public Color SelectionBackColor { get; set; }
        public Color SortedColumnBackColor { get; set; }
        public Color UnfocusedSelectionBackColor { get; set; }
        public Color UnfocusedSelectionForeColor { get; set; }

        ColumnModel columnModel = new ColumnModel(new Column[0]);
        TableModel tableModel = new TableModel();

        public ColumnModel ColumnModel
        {
            get { return columnModel; }
            set { columnModel = value; value.Table = this; Invalidate(); }
        }

        public TableModel TableModel
        {
            get { return tableModel; }
            set { tableModel = value; value.Table = this; Invalidate(); }
        }

        public Row[] SelectedItems
        {
            get { return selected != null && selected.Model == tableModel ? new Row[] { selected } : new Row[0]; }
        }

        public void BeginInit() { }

        // Makes the window on the thread that builds the form. Under Mono, Invoke on a control
        // that has no window yet runs the call on the calling thread, and the window it makes
        // there is never painted; with the window made here, Invoke marshals to this thread.
        public void EndInit()
        {
            CreateHandle();
        }

        int HeaderHeight
        {
            get { return HeaderFont.Height + 8; }
        }

        int VisibleRows
        {
            get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / tableModel.RowHeight); }
        }

        // Scrolls the least needed to bring the row into view.
        public void EnsureVisible(int row, int column)
        {
            UpdateScroll();
            if (row < scroll.Value)
                scroll.Value = Math.Max(0, row);
            else if (row >= scroll.Value + VisibleRows)
                scroll.Value = Math.Min(MaxTop, row - VisibleRows + 1);
        }

        int MaxTop
        {
            get { return Math.Max(0, tableModel.Rows.Count - VisibleRows); }
        }

        // Orders the rows by the column's value when the column is sortable; the sort is stable.
        public void Sort(int column, SortOrder order, bool stable)
        {
            Column col = columnModel.Columns[column];
            if (!col.Sortable || order == SortOrder.None)
                return;
            Func<Row, object> key = r => column < r.Cells.Count ? col.Value(r.Cells[column]) : null;
            IComparer<object> comparer = Comparer<object>.Create((a, b) => a is string || b is string ? string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture) : Comparer<object>.Default.Compare(a, b));
            List<Row> rows = order == SortOrder.Ascending ? tableModel.Rows.OrderBy(key, comparer).ToList() : tableModel.Rows.OrderByDescending(key, comparer).ToList();
            tableModel.Rows.Reorder(rows);
        }

        // The visible columns with their indexes and left edges.
        IEnumerable<Tuple<int, Column, Rectangle>> VisibleColumns(int y, int height)
        {
            int x = 0;
            for (int i = 0; i < columnModel.Columns.Count; i++)
            {
                Column col = columnModel.Columns[i];
                if (!col.Visible)
                    continue;
                yield return Tuple.Create(i, col, new Rectangle(x, y, col.Width, height));
                x += col.Width;
            }
        }

        void UpdateScroll()
        {
            int max = MaxTop;
            scroll.Visible = max > 0;
            scroll.Maximum = Math.Max(0, tableModel.Rows.Count - 1);
            scroll.LargeChange = VisibleRows;
            if (scroll.Value > max)
                scroll.Value = max;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateScroll();
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int header = HeaderHeight, height = tableModel.RowHeight;
            // Clicks on the header do nothing in this stub, while XPTable sorts by a column when
            // its header is clicked.
            foreach (var c in VisibleColumns(0, header))
            {
                ControlPaint.DrawButton(g, c.Item3, ButtonState.Flat);
                TextRenderer.DrawText(g, c.Item2.Text, HeaderFont, c.Item3, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            if (tableModel.Rows.Count == 0)
            {
                TextRenderer.DrawText(g, NoItemsText, Font, new Rectangle(0, header, ClientSize.Width, height * 2), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                return;
            }
            using (Pen grid = new Pen(GridColor))
            {
                for (int i = scroll.Value; i < tableModel.Rows.Count && header + (i - scroll.Value) * height < ClientSize.Height; i++)
                {
                    Row row = tableModel.Rows[i];
                    int y = header + (i - scroll.Value) * height;
                    Color back = !row.BackColor.IsEmpty ? row.BackColor : i % 2 == 1 && !AlternatingRowColor.IsEmpty ? AlternatingRowColor : BackColor;
                    Color fore = !row.ForeColor.IsEmpty ? row.ForeColor : ForeColor;
                    if (row == selected && (Focused || !HideSelection))
                    {
                        back = Focused ? SelectionBackColor : UnfocusedSelectionBackColor;
                        if (!Focused)
                            fore = UnfocusedSelectionForeColor;
                    }
                    using (SolidBrush brush = new SolidBrush(back))
                        g.FillRectangle(brush, 0, y, ClientSize.Width, height);
                    foreach (var c in VisibleColumns(y, height))
                    {
                        if (c.Item1 < row.Cells.Count)
                        {
                            Cell cell = row.Cells[c.Item1];
                            c.Item2.Paint(g, cell, c.Item3, cell.Font ?? Font, !cell.ForeColor.IsEmpty ? cell.ForeColor : fore);
                        }
                        g.DrawLine(grid, c.Item3.Right - 1, y, c.Item3.Right - 1, y + height);
                    }
                    g.DrawLine(grid, 0, y + height - 1, ClientSize.Width, y + height - 1);
                }
            }
        }

        // The row and column under a point, or -1.
        void HitTest(Point p, out int row, out int column, out Rectangle cell)
        {
            row = column = -1;
            cell = Rectangle.Empty;
            if (p.Y < HeaderHeight)
                return;
            int r = scroll.Value + (p.Y - HeaderHeight) / tableModel.RowHeight;
            if (r >= tableModel.Rows.Count)
                return;
            row = r;
            foreach (var c in VisibleColumns(HeaderHeight + (r - scroll.Value) * tableModel.RowHeight, tableModel.RowHeight))
            {
                if (c.Item3.Contains(p))
                {
                    column = c.Item1;
                    cell = c.Item3;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            int row, column;
            Rectangle cell;
            HitTest(e.Location, out row, out column, out cell);
            if (row >= 0)
            {
                selected = tableModel.Rows[row];
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int row, column;
            Rectangle rect;
            HitTest(e.Location, out row, out column, out rect);
            if (e.Button != MouseButtons.Left || row < 0)
                return;
            Row r = tableModel.Rows[row];
            if (column >= 0 && column < r.Cells.Count)
                columnModel.Columns[column].Click(this, r.Cells[column], rect, e.Location, row, column);
            if (CellClick != null)
                CellClick(this, new CellMouseEventArgs(row, column));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, column;
            Rectangle rect;
            HitTest(e.Location, out row, out column, out rect);
            if (e.Button == MouseButtons.Left && row >= 0 && CellDoubleClick != null)
                CellDoubleClick(this, new CellMouseEventArgs(row, column));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            scroll.Value = Math.Max(0, Math.Min(MaxTop, scroll.Value - e.Delta / 40));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        internal void RaiseCellButtonClicked(CellButtonEventArgs e)
        {
            if (CellButtonClicked != null)
                CellButtonClicked(this, e);
        }
    }
}
