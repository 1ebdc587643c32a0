// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI): RadMultiColumnComboBox, a combo
// box whose drop-down is a grid of columns and rows. Written from the program's calls only.
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public class RadMultiColumnComboBoxElement
    {
        private readonly RadGridView editorControl;

        internal RadMultiColumnComboBoxElement(RadGridView editorControl)
        {
            this.editorControl = editorControl;
            DropDownWidth = 300;
        }

        public int DropDownWidth { get; set; }

        public GridViewColumnCollection Columns
        {
            get { return editorControl.Columns; }
        }

        public GridViewRowCollection Rows
        {
            get { return editorControl.MasterTemplate.Rows; }
        }
    }

    public class RadMultiColumnComboBox : Control
    {
        private readonly RadGridView editorControl = new RadGridView();
        private readonly RadMultiColumnComboBoxElement element;
        private readonly TextBox textBox = new TextBox();
        private readonly Button dropDownButton = new Button();
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();

        public RadMultiColumnComboBox()
        {
            element = new RadMultiColumnComboBoxElement(editorControl);
            editorControl.AllowEditRow = false;
            // The box is never filled, because picking a row in this stub neither sets the text
            // nor closes the drop-down; Telerik's combo shows the chosen row's display text and
            // closes.
            textBox.ReadOnly = true;
            textBox.Dock = DockStyle.Fill;
            dropDownButton.Text = "v";
            dropDownButton.Width = 20;
            dropDownButton.Dock = DockStyle.Right;
            dropDownButton.Click += delegate { ShowDropDown(); };
            Controls.Add(textBox);
            Controls.Add(dropDownButton);
            Size = new Size(200, 20);
        }

        public RadMultiColumnComboBoxElement MultiColumnComboBoxElement
        {
            get { return element; }
        }

        public RadGridView EditorControl
        {
            get { return editorControl; }
        }

        /// <summary>
        /// Opens the grid under the box, DropDownWidth wide.
        /// </summary>
        private void ShowDropDown()
        {
            editorControl.Size = new Size(element.DropDownWidth, 200);
            dropDown.Items.Clear();
            ToolStripControlHost host = new ToolStripControlHost(editorControl);
            host.AutoSize = false;
            host.Size = editorControl.Size;
            dropDown.Items.Add(host);
            dropDown.Show(this, new Point(0, Height));
        }
    }
}
