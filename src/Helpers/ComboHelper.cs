/*
 * Static helpers that set up a Telerik multi-column combo box: its drop-down size, translated
 * column headers, which columns are visible and in what order, and row height. Each method works
 * only on the box passed in and keeps no state of its own.
 */
namespace LorvoNia.Helpers
{
    using System;
    using System.Collections.Generic;
    using Telerik.WinControls.UI;

    public static class ComboHelper
    {
        public static void SetStandardProperties(RadMultiColumnComboBox box)
        {
            // The drop-down takes the box's width at the time of the call, and Fill then spreads
            // the columns across that width.
            box.MultiColumnComboBoxElement.DropDownWidth = box.Width;
            box.EditorControl.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
        }

        public static void TranslateColumnHeaders(RadMultiColumnComboBox box, System.Type type)
        {
            if (type != null)
            {
                for (int i = 0; i < box.MultiColumnComboBoxElement.Columns.Count; i++)
                {
                    string str;
                    // A lookup that gives an empty string leaves the column's current header in
                    // place.
                    if ((str = Translation.Get(type, box.MultiColumnComboBoxElement.Columns[i].FieldName)) != "")
                    {
                        box.MultiColumnComboBoxElement.Columns[i].HeaderText = str;
                    }
                }
            }
        }

        public static void SetVisibleColumns(RadMultiColumnComboBox box, params string[] visibleCols)
        {
            List<string> list = new List<string>(visibleCols);
            foreach (GridViewColumn column in box.MultiColumnComboBoxElement.Columns)
            {
                // Visibility is matched on the column's Name, while header translation above uses
                // its FieldName.
                column.IsVisible = list.Contains(column.Name);
            }
            // Moving each listed column to its position in the list puts the visible ones first,
            // in the given order. For example, columns A, B, C, D with "C", "A" become C, A, B, D,
            // with only C and A shown.
            for (int i = 0; i < visibleCols.Length; i++)
            {
                MoveColumn(box, visibleCols[i], i);
            }
        }

        private static void MoveColumn(RadMultiColumnComboBox box, string colName, int position)
        {
            // The column's current Index is read on each call because earlier moves shift the
            // other columns.
            box.MultiColumnComboBoxElement.Columns.Move(box.MultiColumnComboBoxElement.Columns[colName].Index, position);
        }

        public static void SetRowHeight(RadMultiColumnComboBox box, int height)
        {
            IEnumerator<GridViewRowInfo> enumerator = box.MultiColumnComboBoxElement.Rows.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Height = height;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }
    }
}
