// Stand-in for XPTable's event types: only what MainForm uses.
using System;
using XPTable.Models;

namespace XPTable.Events
{
    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);

    public delegate void CellButtonEventHandler(object sender, CellButtonEventArgs e);

    public class CellMouseEventArgs : EventArgs
    {
        public CellMouseEventArgs(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
    }

    public class CellButtonEventArgs : CellMouseEventArgs
    {
        public CellButtonEventArgs(Cell cell, int row, int column) : base(row, column)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }
}
