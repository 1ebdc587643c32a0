// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI): RadGridView, its template,
// columns, rows and cells, shown through a System.Windows.Forms DataGridView. Written from the
// program's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public enum GridViewAutoSizeColumnsMode
    {
        None,
        Fill
    }

    public delegate void GridViewBindingCompleteEventHandler(object sender, GridViewBindingCompleteEventArgs e);

    public class GridViewBindingCompleteEventArgs : EventArgs
    {
    }

    public class GridViewColumn
    {
        private string name = string.Empty;
        private string headerText = string.Empty;
        private bool isVisible = true;
        private bool readOnly;
        private int width = 100;

        internal GridViewTemplate Owner { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; Changed(); }
        }

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; Changed(); }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; Changed(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        public string FieldName { get; set; }

        public int Index
        {
            get { return Owner == null ? -1 : Owner.Columns.IndexOf(this); }
        }

        private void Changed()
        {
            if (Owner != null)
            {
                Owner.Refresh();
            }
        }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public Type DataType { get; set; }
    }

    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
    }

    public class GridViewCellInfo
    {
        private readonly GridViewRowInfo row;
        private readonly string columnName;
        private object value;

        internal GridViewCellInfo(GridViewRowInfo row, string columnName)
        {
            this.row = row;
            this.columnName = columnName;
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (row.Owner != null)
                {
                    row.Owner.ShowCell(row, columnName);
                }
            }
        }

        internal void SetFromView(object newValue)
        {
            value = newValue;
        }
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo row;
        private readonly Dictionary<string, GridViewCellInfo> cells = new Dictionary<string, GridViewCellInfo>();

        internal GridViewCellInfoCollection(GridViewRowInfo row)
        {
            this.row = row;
        }

        /// <summary>
        /// The cell of the named column; a column added after the row was made starts with a null value.
        /// </summary>
        public GridViewCellInfo this[string name]
        {
            get
            {
                GridViewCellInfo cell;
                if (!cells.TryGetValue(name, out cell))
                {
                    if (row.Owner != null && !row.Owner.Columns.Contains(name))
                    {
                        return null;
                    }
                    cell = new GridViewCellInfo(row, name);
                    cells.Add(name, cell);
                }
                return cell;
            }
        }
    }

    public class GridViewRowInfo
    {
        private readonly GridViewCellInfoCollection cells;

        public GridViewRowInfo()
        {
            cells = new GridViewCellInfoCollection(this);
            Height = 24;
        }

        internal GridViewTemplate Owner { get; set; }

        public GridViewCellInfoCollection Cells
        {
            get { return cells; }
        }

        public object DataBoundItem { get; internal set; }

        public int Height { get; set; }
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
    }

    /// <summary>
    /// The settings, columns and rows of a grid; the grid shows them in a DataGridView.
    /// </summary>
    public class GridViewTemplate : ISupportInitialize
    {
        private readonly GridViewColumnCollection columns;
        private readonly GridViewRowCollection rows = new GridViewRowCollection();
        private bool allowEditRow = true;
        private bool allowDeleteRow = true;
        private bool allowColumnReorder = true;
        private bool allowRowResize = true;
        private bool enableAlternatingRowColor;
        private GridViewAutoSizeColumnsMode autoSizeColumnsMode;
        private int initCount;

        internal GridViewTemplate(DataGridView view)
        {
            View = view;
            columns = new GridViewColumnCollection(this);
        }

        internal DataGridView View { get; private set; }

        public GridViewColumnCollection Columns
        {
            get { return columns; }
        }

        public GridViewRowCollection Rows
        {
            get { return rows; }
        }

        public bool AllowEditRow
        {
            get { return allowEditRow; }
            set { allowEditRow = value; Refresh(); }
        }

        /// <summary>
        /// Rows come only from the data source, so the view never offers a new row.
        /// </summary>
        public bool AllowAddNewRow { get; set; }

        public bool AllowDeleteRow
        {
            get { return allowDeleteRow; }
            set { allowDeleteRow = value; Refresh(); }
        }

        public bool AllowColumnReorder
        {
            get { return allowColumnReorder; }
            set { allowColumnReorder = value; Refresh(); }
        }

        public bool AllowRowResize
        {
            get { return allowRowResize; }
            set { allowRowResize = value; Refresh(); }
        }

        public bool EnableAlternatingRowColor
        {
            get { return enableAlternatingRowColor; }
            set { enableAlternatingRowColor = value; Refresh(); }
        }

        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return autoSizeColumnsMode; }
            set { autoSizeColumnsMode = value; Refresh(); }
        }

        /// <summary>
        /// These five are only stored: this stub has no cell or header menus, no column chooser and
        /// no grouping, all of which Telerik's grid offers and turns on by default.
        /// </summary>
        public bool AllowCellContextMenu { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool AllowDragToGroup { get; set; }
        public bool EnableGrouping { get; set; }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            initCount--;
            Refresh();
        }

        internal void AddRow(GridViewRowInfo row)
        {
            row.Owner = this;
            rows.Items.Add(row);
        }

        /// <summary>
        /// Rebuilds the DataGridView from the columns, rows and settings.
        /// </summary>
        internal void Refresh()
        {
            if (initCount > 0)
            {
                return;
            }
            View.ReadOnly = !allowEditRow;
            View.AllowUserToAddRows = false;
            View.AllowUserToDeleteRows = allowDeleteRow && allowEditRow;
            View.AllowUserToOrderColumns = allowColumnReorder;
            View.AllowUserToResizeRows = allowRowResize;
            View.AlternatingRowsDefaultCellStyle.BackColor = enableAlternatingRowColor ? Color.AliceBlue : Color.Empty;

            if (View.Columns.Count != columns.Count || View.Rows.Count != rows.Count)
            {
                View.Rows.Clear();
                View.Columns.Clear();
                foreach (GridViewColumn column in columns)
                {
                    DataGridViewColumn viewColumn = column is GridViewCheckBoxColumn
                        ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    View.Columns.Add(viewColumn);
                }
                foreach (GridViewRowInfo row in rows)
                {
                    View.Rows.Add();
                }
            }
            for (int i = 0; i < columns.Count; i++)
            {
                GridViewColumn column = columns[i];
                DataGridViewColumn viewColumn = View.Columns[i];
                viewColumn.Name = column.Name;
                viewColumn.HeaderText = column.HeaderText;
                viewColumn.Visible = column.IsVisible;
                viewColumn.ReadOnly = column.ReadOnly || !allowEditRow;
                viewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                viewColumn.Width = column.Width;
                viewColumn.FillWeight = column.Width;
                viewColumn.DisplayIndex = i;
            }
            if (autoSizeColumnsMode == GridViewAutoSizeColumnsMode.Fill)
            {
                // Set after the visibility of every column is known, so the visible ones share the width.
                foreach (DataGridViewColumn viewColumn in View.Columns)
                {
                    viewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            for (int r = 0; r < rows.Count; r++)
            {
                View.Rows[r].Height = rows[r].Height;
                foreach (GridViewColumn column in columns)
                {
                    ShowCell(rows[r], column.Name);
                }
            }
        }

        internal void ShowCell(GridViewRowInfo row, string columnName)
        {
            int r = rows.Items.IndexOf(row);
            int c = columns.IndexOf(columnName);
            if (initCount > 0 || r < 0 || c < 0 || r >= View.Rows.Count || c >= View.Columns.Count)
            {
                return;
            }
            object value = row.Cells[columnName].Value;
            View.Rows[r].Cells[c].Value = value;
        }

        /// <summary>
        /// Takes a value the user entered in the view into the row's cell.
        /// </summary>
        internal void TakeFromView(int r, int c)
        {
            if (r >= 0 && r < rows.Count && c >= 0 && c < columns.Count)
            {
                // The edit goes only into the cell, and this stub never writes it to the row's
                // DataBoundItem, whereas Telerik's bound grid writes an edited value back to the
                // bound object.
                rows[r].Cells[columns[c].Name].SetFromView(View.Rows[r].Cells[c].Value);
            }
        }
    }

    /// <summary>
    /// A grid: setting DataSource to a list makes a column for each public property of the item
    /// type (columns already there are kept) and a row for each item, then raises
    /// DataBindingComplete.
    /// </summary>
    public class RadGridView : Control, ISupportInitialize
    {
        private readonly DataGridView view;
        private readonly GridViewTemplate masterTemplate;
        private object dataSource;

        public event GridViewBindingCompleteEventHandler DataBindingComplete;

        public RadGridView()
        {
            view = new DataGridView();
            view.Dock = DockStyle.Fill;
            view.RowHeadersVisible = false;
            view.BackgroundColor = SystemColors.Window;
            view.CurrentCellDirtyStateChanged += delegate
            {
                if (view.IsCurrentCellDirty)
                {
                    view.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            view.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                masterTemplate.TakeFromView(e.RowIndex, e.ColumnIndex);
            };
            Controls.Add(view);
            masterTemplate = new GridViewTemplate(view);
        }

        public GridViewTemplate MasterTemplate
        {
            get { return masterTemplate; }
        }

        public GridViewColumnCollection Columns
        {
            get { return masterTemplate.Columns; }
        }

        public bool AllowEditRow
        {
            get { return masterTemplate.AllowEditRow; }
            set { masterTemplate.AllowEditRow = value; }
        }

        public bool EnableAlternatingRowColor
        {
            get { return masterTemplate.EnableAlternatingRowColor; }
            set { masterTemplate.EnableAlternatingRowColor = value; }
        }

        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return masterTemplate.AutoSizeColumnsMode; }
            set { masterTemplate.AutoSizeColumnsMode = value; }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                Bind();
                if (DataBindingComplete != null)
                {
                    DataBindingComplete(this, new GridViewBindingCompleteEventArgs());
                }
            }
        }

        private void Bind()
        {
            masterTemplate.Rows.Items.Clear();
            // Only a generic list's first type argument gives columns. An array binds rows without
            // cells, and a DataTable, which isn't an IEnumerable, binds nothing. Telerik binds
            // both, with a column per field.
            IEnumerable items = dataSource as IEnumerable;
            if (items != null)
            {
                Type itemType = null;
                Type listType = dataSource.GetType();
                if (listType.IsGenericType)
                {
                    itemType = listType.GetGenericArguments()[0];
                }
                List<PropertyInfo> properties = new List<PropertyInfo>();
                if (itemType != null)
                {
                    foreach (PropertyInfo property in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (property.GetIndexParameters().Length > 0)
                        {
                            continue;
                        }
                        properties.Add(property);
                        if (!Columns.Contains(property.Name))
                        {
                            GridViewDataColumn column = new GridViewDataColumn();
                            column.Name = property.Name;
                            column.HeaderText = property.Name;
                            column.FieldName = property.Name;
                            column.DataType = property.PropertyType;
                            Columns.Add(column);
                        }
                    }
                }
                foreach (object item in items)
                {
                    GridViewDataRowInfo row = new GridViewDataRowInfo();
                    row.DataBoundItem = item;
                    masterTemplate.AddRow(row);
                    foreach (PropertyInfo property in properties)
                    {
                        row.Cells[property.Name].SetFromView(property.GetValue(item, null));
                    }
                }
            }
            masterTemplate.Refresh();
        }

        public void BeginInit()
        {
            masterTemplate.BeginInit();
        }

        public void EndInit()
        {
            masterTemplate.EndInit();
        }
    }
}

namespace Telerik.WinControls.UI.Data
{
    public class GridViewColumnCollection : IEnumerable<GridViewColumn>
    {
        private readonly GridViewTemplate owner;
        private readonly List<GridViewColumn> items = new List<GridViewColumn>();

        internal GridViewColumnCollection(GridViewTemplate owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public GridViewColumn this[int index]
        {
            get { return items[index]; }
        }

        public GridViewColumn this[string name]
        {
            get { return items.Find(c => c.Name == name); }
        }

        public void Add(GridViewColumn column)
        {
            column.Owner = owner;
            items.Add(column);
            owner.Refresh();
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public int IndexOf(GridViewColumn column)
        {
            return items.IndexOf(column);
        }

        public int IndexOf(string name)
        {
            return items.FindIndex(c => c.Name == name);
        }

        /// <summary>
        /// Moves the column at oldIndex to newIndex.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            GridViewColumn column = items[oldIndex];
            items.RemoveAt(oldIndex);
            items.Insert(newIndex, column);
            owner.View.Columns.Clear();
            owner.Refresh();
        }

        public IEnumerator<GridViewColumn> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        internal readonly List<GridViewRowInfo> Items = new List<GridViewRowInfo>();

        public int Count
        {
            get { return Items.Count; }
        }

        public GridViewRowInfo this[int index]
        {
            get { return Items[index]; }
        }

        public IEnumerator<GridViewRowInfo> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
