namespace LorvoNia
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.grbSQLServer = new Telerik.WinControls.UI.RadGroupBox();
            this.gvSQLServer = new Telerik.WinControls.UI.RadGridView();
            this.grbDBIsam = new Telerik.WinControls.UI.RadGroupBox();
            this.gvDBIsam = new Telerik.WinControls.UI.RadGridView();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMiddle = new System.Windows.Forms.TableLayoutPanel();
            this.btnTransfer = new Telerik.WinControls.UI.RadButton();
            this.btnSelectAll = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.grbSQLServer)).BeginInit();
            this.grbSQLServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvSQLServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSQLServer.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbDBIsam)).BeginInit();
            this.grbDBIsam.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvDBIsam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDBIsam.MasterTemplate)).BeginInit();
            this.tlpLayout.SuspendLayout();
            this.tlpMiddle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnTransfer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grbSQLServer
            // 
            this.grbSQLServer.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.grbSQLServer.Controls.Add(this.gvSQLServer);
            this.grbSQLServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbSQLServer.FooterImageIndex = -1;
            this.grbSQLServer.FooterImageKey = "";
            this.grbSQLServer.HeaderImageIndex = -1;
            this.grbSQLServer.HeaderImageKey = "";
            this.grbSQLServer.HeaderMargin = new System.Windows.Forms.Padding(0);
            this.grbSQLServer.HeaderText = "Old DB";
            this.grbSQLServer.Location = new System.Drawing.Point(3, 3);
            this.grbSQLServer.Name = "grbSQLServer";
            this.grbSQLServer.Padding = new System.Windows.Forms.Padding(2, 18, 2, 2);
            this.grbSQLServer.RootElement.Padding = new System.Windows.Forms.Padding(2, 18, 2, 2);
            this.grbSQLServer.Size = new System.Drawing.Size(441, 571);
            this.grbSQLServer.TabIndex = 0;
            this.grbSQLServer.Text = "Old DB";
            // 
            // gvSQLServer
            // 
            this.gvSQLServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvSQLServer.Location = new System.Drawing.Point(2, 18);
            this.gvSQLServer.MasterTemplate.AllowAddNewRow = false;
            this.gvSQLServer.MasterTemplate.AllowCellContextMenu = false;
            this.gvSQLServer.MasterTemplate.AllowColumnChooser = false;
            this.gvSQLServer.MasterTemplate.AllowColumnHeaderContextMenu = false;
            this.gvSQLServer.MasterTemplate.AllowColumnReorder = false;
            this.gvSQLServer.MasterTemplate.AllowDeleteRow = false;
            this.gvSQLServer.MasterTemplate.AllowDragToGroup = false;
            this.gvSQLServer.MasterTemplate.AllowEditRow = false;
            this.gvSQLServer.MasterTemplate.AllowRowResize = false;
            this.gvSQLServer.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.gvSQLServer.MasterTemplate.EnableGrouping = false;
            this.gvSQLServer.Name = "gvSQLServer";
            this.gvSQLServer.Size = new System.Drawing.Size(437, 551);
            this.gvSQLServer.TabIndex = 0;
            this.gvSQLServer.Text = "radGridView1";
            this.gvSQLServer.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.gvSQLServer_DataBindingComplete);
            // 
            // grbDBIsam
            // 
            this.grbDBIsam.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.grbDBIsam.Controls.Add(this.gvDBIsam);
            this.grbDBIsam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbDBIsam.FooterImageIndex = -1;
            this.grbDBIsam.FooterImageKey = "";
            this.grbDBIsam.HeaderImageIndex = -1;
            this.grbDBIsam.HeaderImageKey = "";
            this.grbDBIsam.HeaderMargin = new System.Windows.Forms.Padding(0);
            this.grbDBIsam.HeaderText = "New DB";
            this.grbDBIsam.Location = new System.Drawing.Point(530, 3);
            this.grbDBIsam.Name = "grbDBIsam";
            this.grbDBIsam.Padding = new System.Windows.Forms.Padding(2, 18, 2, 2);
            this.grbDBIsam.RootElement.Padding = new System.Windows.Forms.Padding(2, 18, 2, 2);
            this.grbDBIsam.Size = new System.Drawing.Size(442, 571);
            this.grbDBIsam.TabIndex = 1;
            this.grbDBIsam.Text = "New DB";
            // 
            // gvDBIsam
            // 
            this.gvDBIsam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvDBIsam.Location = new System.Drawing.Point(2, 18);
            this.gvDBIsam.MasterTemplate.AllowAddNewRow = false;
            this.gvDBIsam.MasterTemplate.AllowCellContextMenu = false;
            this.gvDBIsam.MasterTemplate.AllowColumnChooser = false;
            this.gvDBIsam.MasterTemplate.AllowColumnHeaderContextMenu = false;
            this.gvDBIsam.MasterTemplate.AllowColumnReorder = false;
            this.gvDBIsam.MasterTemplate.AllowDeleteRow = false;
            this.gvDBIsam.MasterTemplate.AllowDragToGroup = false;
            this.gvDBIsam.MasterTemplate.AllowEditRow = false;
            this.gvDBIsam.MasterTemplate.AllowRowResize = false;
            this.gvDBIsam.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.gvDBIsam.MasterTemplate.EnableAlternatingRowColor = true;
            this.gvDBIsam.MasterTemplate.EnableGrouping = false;
            this.gvDBIsam.Name = "gvDBIsam";
            this.gvDBIsam.Size = new System.Drawing.Size(438, 551);
            this.gvDBIsam.TabIndex = 0;
            this.gvDBIsam.Text = "radGridView1";
            this.gvDBIsam.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.gvDBIsam_DataBindingComplete);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 3;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLayout.Controls.Add(this.grbSQLServer, 0, 0);
            this.tlpLayout.Controls.Add(this.grbDBIsam, 2, 0);
            this.tlpLayout.Controls.Add(this.tlpMiddle, 1, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(0, 0);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 1;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.Size = new System.Drawing.Size(975, 577);
            this.tlpLayout.TabIndex = 2;
            // 
            // tlpMiddle
            // 
            this.tlpMiddle.ColumnCount = 1;
            this.tlpMiddle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMiddle.Controls.Add(this.btnTransfer, 0, 1);
            this.tlpMiddle.Controls.Add(this.btnSelectAll, 0, 2);
            this.tlpMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMiddle.Location = new System.Drawing.Point(450, 3);
            this.tlpMiddle.Name = "tlpMiddle";
            this.tlpMiddle.RowCount = 4;
            this.tlpMiddle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMiddle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpMiddle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpMiddle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMiddle.Size = new System.Drawing.Size(74, 571);
            this.tlpMiddle.TabIndex = 2;
            // 
            // btnTransfer
            // 
            this.btnTransfer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTransfer.Location = new System.Drawing.Point(3, 258);
            this.btnTransfer.Name = "btnTransfer";
            this.btnTransfer.Size = new System.Drawing.Size(68, 24);
            this.btnTransfer.TabIndex = 0;
            this.btnTransfer.Text = "Transfer";
            this.btnTransfer.Click += new System.EventHandler(this.btnTransfer_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(3, 288);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(68, 24);
            this.btnSelectAll.TabIndex = 1;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(975, 577);
            this.Controls.Add(this.tlpLayout);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "SOLVIZA Customer Data Transfer Tool";
            ((System.ComponentModel.ISupportInitialize)(this.grbSQLServer)).EndInit();
            this.grbSQLServer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvSQLServer.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSQLServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbDBIsam)).EndInit();
            this.grbDBIsam.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvDBIsam.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDBIsam)).EndInit();
            this.tlpLayout.ResumeLayout(false);
            this.tlpMiddle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnTransfer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadGroupBox grbSQLServer;
        private Telerik.WinControls.UI.RadGridView gvSQLServer;
        private Telerik.WinControls.UI.RadGroupBox grbDBIsam;
        private Telerik.WinControls.UI.RadGridView gvDBIsam;
        private System.Windows.Forms.TableLayoutPanel tlpLayout;
        private System.Windows.Forms.TableLayoutPanel tlpMiddle;
        private Telerik.WinControls.UI.RadButton btnTransfer;
        private Telerik.WinControls.UI.RadButton btnSelectAll;
    }
}
