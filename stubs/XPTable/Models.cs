// Stand-in for XPTable's table model: rows and cells, with only the members MainForm uses.
// Every change repaints the table that shows the model.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace XPTable.Models
{
    public class TableModel : Component
    {
        public TableModel()
        {
            Rows = new RowCollection(this);
        }

        public RowCollection Rows { get; private set; }
        public Table Table { get; internal set; }

        int rowHeight = 20;
        public int RowHeight
        {
            get { return rowHeight; }
            set { rowHeight = value; Changed(); }
        }

        internal void Changed()
        {
            if (Table != null)
                Table.Invalidate();
        }
    }

    public class RowCollection : Collection<Row>
    {
        readonly TableModel model;

        internal RowCollection(TableModel model)
        {
            this.model = model;
        }

        protected override void InsertItem(int index, Row item)
        {
            base.InsertItem(index, item);
            item.Model = model;
            model.Changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Model = null;
            base.RemoveItem(index);
            model.Changed();
        }

        protected override void ClearItems()
        {
            foreach (Row row in this)
                row.Model = null;
            base.ClearItems();
            model.Changed();
        }

        // Puts the same rows back in a new order (Table.Sort).
        internal void Reorder(List<Row> rows)
        {
            Items.Clear();
            foreach (Row row in rows)
                Items.Add(row);
            model.Changed();
        }
    }

    public class Row
    {
        public Row()
        {
            Cells = new CellCollection(this);
        }

        internal TableModel Model;
        public CellCollection Cells { get; private set; }
        public object Tag { get; set; }

        public int Index
        {
            get { return Model == null ? -1 : Model.Rows.IndexOf(this); }
        }

        Color backColor, foreColor;
        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Changed(); }
        }

        // Removes the row from its table; the rows after it move up.
        public void Dispose()
        {
            if (Model != null)
                Model.Rows.Remove(this);
        }

        internal void Changed()
        {
            if (Model != null)
                Model.Changed();
        }
    }

    public class CellCollection : Collection<Cell>
    {
        readonly Row row;

        internal CellCollection(Row row)
        {
            this.row = row;
        }

        protected override void InsertItem(int index, Cell item)
        {
            base.InsertItem(index, item);
            item.Row = row;
            row.Changed();
        }
    }

    public class Cell
    {
        public Cell(string text)
        {
            this.text = text;
        }

        public Cell(object data)
        {
            this.data = data;
        }

        internal Row Row;
        public object Tag { get; set; }

        string text;
        object data;
        bool isChecked;
        Color foreColor;
        Font font;

        public string Text
        {
            get { return text; }
            set { text = value; Changed(); }
        }

        public object Data
        {
            get { return data; }
            set { data = value; Changed(); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Changed(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; Changed(); }
        }

        void Changed()
        {
            if (Row != null)
                Row.Changed();
        }
    }
}
