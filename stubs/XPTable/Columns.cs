// Stand-in for XPTable's columns: each kind draws its cells in its own way.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Models
{
    public enum ColumnAlignment { Left, Center, Right }

    public class ColumnModel
    {
        public ColumnModel(Column[] columns)
        {
            Columns = new List<Column>(columns);
            foreach (Column column in columns)
                column.Model = this;
        }

        public List<Column> Columns { get; private set; }
        internal Table Table;
    }

    public abstract class Column
    {
        protected Column(string text, int width)
        {
            Text = text;
            this.width = width;
            Enabled = true;
            Editable = true;
            Sortable = true;
        }

        internal ColumnModel Model;
        public string Text { get; set; }
        /// <summary>
        /// Editable is stored but never read. Cells cannot be edited in this stub, while XPTable
        /// opens an editor for an editable cell.
        /// </summary>
        public bool Editable { get; set; }
        public bool Enabled { get; set; }
        public bool Sortable { get; set; }
        public ColumnAlignment Alignment { get; set; }

        int width;
        bool visible = true;
        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        void Changed()
        {
            if (Model != null && Model.Table != null)
                Model.Table.Invalidate();
        }

        // The value the cell shows and sorts by.
        internal virtual object Value(Cell cell)
        {
            return cell.Text;
        }

        internal virtual void Paint(Graphics g, Cell cell, Rectangle r, Font font, Color fore)
        {
            DrawText(g, Convert.ToString(Value(cell)), r, font, fore);
        }

        protected void DrawText(Graphics g, string text, Rectangle r, Font font, Color fore)
        {
            TextFormatFlags align = Alignment == ColumnAlignment.Right ? TextFormatFlags.Right : Alignment == ColumnAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            r.Inflate(-3, 0);
            TextRenderer.DrawText(g, text, font, r, fore, align | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        // What a left click on the cell does beyond selecting its row.
        internal virtual void Click(Table table, Cell cell, Rectangle r, Point p, int row, int column)
        {
        }
    }

    public class TextColumn : Column
    {
        public TextColumn(string text, int width) : base(text, width) { }
    }

    public class NumberColumn : Column
    {
        public NumberColumn(string text, int width) : base(text, width) { }

        internal override object Value(Cell cell)
        {
            return cell.Data;
        }
    }

    public class CheckBoxColumn : Column
    {
        public CheckBoxColumn(string text, int width) : base(text, width) { }

        static Rectangle Box(Rectangle r)
        {
            return new Rectangle(r.X + 4, r.Y + (r.Height - 13) / 2, 13, 13);
        }

        internal override void Paint(Graphics g, Cell cell, Rectangle r, Font font, Color fore)
        {
            ControlPaint.DrawCheckBox(g, Box(r), cell.Checked ? ButtonState.Checked : ButtonState.Normal);
            DrawText(g, cell.Text, new Rectangle(r.X + 20, r.Y, r.Width - 20, r.Height), font, fore);
        }

        internal override void Click(Table table, Cell cell, Rectangle r, Point p, int row, int column)
        {
            if (Box(r).Contains(p))
                cell.Checked = !cell.Checked;
        }
    }

    public class ButtonColumn : Column
    {
        public ButtonColumn(string text, int width) : base(text, width)
        {
            Alignment = ColumnAlignment.Center;
        }

        internal override void Paint(Graphics g, Cell cell, Rectangle r, Font font, Color fore)
        {
            r.Inflate(-1, -1);
            ControlPaint.DrawButton(g, r, ButtonState.Normal);
            base.Paint(g, cell, r, font, fore);
        }

        internal override void Click(Table table, Cell cell, Rectangle r, Point p, int row, int column)
        {
            table.RaiseCellButtonClicked(new XPTable.Events.CellButtonEventArgs(cell, row, column));
        }
    }

    public class ProgressBarColumn : Column
    {
        public ProgressBarColumn(string text, int width) : base(text, width) { }

        internal override void Paint(Graphics g, Cell cell, Rectangle r, Font font, Color fore)
        {
            r.Inflate(-3, -5);
            int percent = Math.Max(0, Math.Min(100, Convert.ToInt32(cell.Data)));
            g.FillRectangle(Brushes.ForestGreen, r.X, r.Y, r.Width * percent / 100, r.Height);
            g.DrawRectangle(Pens.Gray, r);
        }
    }
}
