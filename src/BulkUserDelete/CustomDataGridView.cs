/*
 * Makes a DataGridView fill its width by stretching its last visible column. On every resize, or
 * when ForceResize is called without a real size change, it first sizes that column to its
 * content. It then gives the column whatever horizontal space the visible columns leave unused.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BulkUserDelete
{
    public class CustomDataGridView : DataGridView
    {
        public void ForceResize()
        {
            OnResize(new EventArgs());
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (Columns.Count == 0)
                return;

            // The loop keeps overwriting the variable, so visibleCol ends as the last visible
            // column in collection order.
            DataGridViewColumn visibleCol = null;
            foreach (DataGridViewColumn col in Columns)
                if (col.Visible)
                    visibleCol = col;

            if (visibleCol == null)
                return;

            visibleCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            AutoResizeColumn(visibleCol.Index);

            int sum = Columns.Cast<DataGridViewColumn>().Where(oCol => oCol.Visible).Select(oCol => oCol.Width).Sum();
            // Three pixels are kept spare, plus the vertical scroll bar's width when it is shown.
            // For example, width 500 with visible columns totalling 400 and no scroll bar gives
            // delta 97, so the column grows by 97.
            int delta = Size.Width - sum - 3;
            if (VerticalScrollBar.Visible) delta -= VerticalScrollBar.Width;
            if (delta > 0)
            {
                int w = visibleCol.Width + delta;
                // Auto-sizing is switched off before Width is assigned, so the new width is not
                // recomputed from cell content.
                visibleCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                visibleCol.Width = w;
            }
        }
    }
}
