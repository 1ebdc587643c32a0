/*
 * Sets up a tool that copies customers, with their audio and session records, from a SQL Server
 * database shown on the left into a DBIsam database shown on the right. Data access goes through
 * MultiDb and the Customer, Session and Audio GetAll, CopyDataValues and Save calls, which take no
 * database argument, so the database they use follows the last MultiDb.Init call and every step
 * re-selects it first. The constructor patches the SQL Server schema, then loads both sides into
 * the six lists. Transfer later reads the SQL Server lists loaded at startup, writes copies into
 * DBIsam, and rebinds the right grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using LorvoNia.DataObjects;
using Telerik.WinControls.UI.Data;
using LorvoNia.Helpers;


namespace LorvoNia
{
    public partial class MainForm : RadForm
    {
        /// <summary>
        /// Each database has one list per record type, filled by the bind methods; the SQL Server
        /// session and audio lists are what Transfer draws child records from.
        /// </summary>
        List<Customer> customersSqlServer = new List<Customer>();
        List<Customer> customersDBIsam = new List<Customer>();
        List<Session> sessionSqlServer = new List<Session>();
        List<Session> sessionDBIsam = new List<Session>();
        List<Audio> audioSqlServer = new List<Audio>();
        List<Audio> audioDBIsam = new List<Audio>();

        public MainForm()
        {
            InitializeComponent();
            gvSQLServer.EnableAlternatingRowColor = true;
            gvDBIsam.EnableAlternatingRowColor = true;    
            // The schema patch runs before the SQL Server load, and BindDBIsamGrid runs last, so
            // the DBIsam connection is the one left selected once construction ends.
            PatchSQLServerDB();
            BindSqlServerGrid();
            BindDBIsamGrid();
        }

        #region Events

        /// <summary>
        /// Column setup waits for binding to finish because the columns are generated from the
        /// bound Customer list.
        /// </summary>
        private void gvSQLServer_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {
            SetSqlServerGridSettings();
        }

        private void gvDBIsam_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {
            SetDBIsamGridSettings();
        }

        private void btnTransfer_Click(object sender, EventArgs e)
        {
            Transfer();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        #endregion

        #region SQLServer

        private void PatchSQLServerDB()
        {
            GlobalInfo.DatabaseType = MultiDb.DatabaseType.SQLServer;
            MultiDb.Init(GlobalInfo.DatabaseType);
            try
            {
                // COL_LENGTH returns NULL when the column does not exist, so each ALTER runs only
                // once; running this on every start leaves an already patched table unchanged.
                string sqlCommand = @"IF COL_LENGTH('sessions','ExtParamsLeft') IS NULL
                            BEGIN
                            alter table sessions add [ExtParamsLeft] [nvarchar](max) NULL;
                            END;

                            IF COL_LENGTH('sessions','ExtParamsRight') IS NULL
                            BEGIN
                            alter table sessions add [ExtParamsRight] [nvarchar](max) NULL;
                            END;

                            IF COL_LENGTH('sessions','EvokeIndicators') IS NULL
                            BEGIN
                            alter table sessions add [EvokeIndicators] [nvarchar](max) NULL;
                            END;";
                MultiDb.ExecuteCommand(sqlCommand);
            }
            catch (Exception ex)
            {
                // A failure here is shown and logged, and the constructor still goes on to load
                // both grids.
                RadMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                Tracing.AddError(ex);
            }
        }

        private void BindSqlServerGrid()
        {
            try
            {
                GlobalInfo.DatabaseType = MultiDb.DatabaseType.SQLServer;
                MultiDb.Init(GlobalInfo.DatabaseType);

                // Customers feed the grid; sessions and audio are only kept in memory for
                // Transfer.
                this.customersSqlServer = Customer.GetAll();
                gvSQLServer.DataSource = this.customersSqlServer;

                this.sessionSqlServer = Session.GetAll();
                this.audioSqlServer = Audio.GetAll();
            }
            catch (Exception ex)
            {
                RadMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                Tracing.AddError(ex);
            }
        }

        private void SetSqlServerGridSettings()
        {
            // Row editing has to be on for the Import checkboxes to be toggled; the read-only loop
            // below keeps every other column from being edited.
            this.gvSQLServer.AllowEditRow = true;

            foreach (GridViewDataColumn column in gvSQLServer.MasterTemplate.Columns)
            {
                // Only the three renamed customer fields stay visible; any other generated column
                // is hidden.
                switch (column.HeaderText)
                {
                    case "FirstName":
                        column.HeaderText = "First Name";
                        break;
                    case "LastName":
                        column.HeaderText = "Last Name";
                        break;                   
                    case "BirthDate":
                        column.HeaderText = "Date of birth";
                        break;                    
                    default:
                        column.IsVisible = false;
                        break;
                }
            }

            // The check column is not part of Customer, so it is added by name only if missing,
            // which keeps repeated binding events from adding a second one.
            if (!gvSQLServer.Columns.Contains("Import"))
            {
                GridViewCheckBoxColumn col = new GridViewCheckBoxColumn();
                col.DataType = typeof(bool);
                col.Name = "Import";
                col.HeaderText = "Import";
                col.Width = 80;
                gvSQLServer.MasterTemplate.Columns.Add(col);
            }

            foreach (GridViewDataColumn column in gvSQLServer.MasterTemplate.Columns)
            {
                // The match is on header text, which equals "Import" only for the added check
                // column.
                if (column.HeaderText.Equals("Import"))
                {
                    column.ReadOnly = false;
                }
                else
                {
                    column.ReadOnly = true;
                }               
            }
        }

        #endregion

        #region DBIsam

        private void BindDBIsamGrid()
        {
            try
            {
                // Selecting DBIsam here also leaves it active for anything that runs after this
                // rebind.
                GlobalInfo.DatabaseType = MultiDb.DatabaseType.DBIsam;
                MultiDb.Init(GlobalInfo.DatabaseType);

                this.customersDBIsam = Customer.GetAll();
                gvDBIsam.DataSource = this.customersDBIsam;

                this.sessionDBIsam = Session.GetAll();
                this.audioDBIsam = Audio.GetAll();
            }
            catch (Exception ex)
            {
                RadMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                Tracing.AddError(ex);
            }
        }

        private void SetDBIsamGridSettings()
        {
            gvDBIsam.AllowEditRow = true;

            foreach (GridViewDataColumn column in gvDBIsam.MasterTemplate.Columns)
            {
                // The already-renamed header cases keep a column visible when this runs over
                // columns it renamed earlier, since BindDBIsamGrid is called again after each
                // transfer.
                switch (column.HeaderText)
                {
                    case "FirstName":
                        column.HeaderText = "First Name";
                        break;
                    case "First Name":
                        break;
                    case "LastName":
                        column.HeaderText = "Last Name";
                        break;
                    case "Last Name":
                        break;
                    case "BirthDate":
                        column.HeaderText = "Date of birth";
                        break;
                    case "Date of birth":
                        break;
                    default:
                        column.IsVisible = false;
                        break;
                }
            }

            foreach (GridViewDataColumn column in gvDBIsam.MasterTemplate.Columns)
            {
                // Unlike the left grid, every column here is read-only; the right side is display
                // only.
                column.ReadOnly = true;
            }
        }

        #endregion

        /// <summary>
        /// Clears all Import checks after a finished transfer so the same customers are not copied
        /// twice by accident.
        /// </summary>
        private void ResetSqlServerGrid()
        {
            foreach (GridViewDataRowInfo row in gvSQLServer.MasterTemplate.Rows)
            {
                row.Cells["Import"].Value = false;
            }
        }

        private void Transfer()
        {
              List<CustomerData> transferList = new List<CustomerData>();

            // DBIsam is selected before anything is read or saved, so every Save in this method
            // writes to DBIsam.
            GlobalInfo.DatabaseType = MultiDb.DatabaseType.DBIsam;
            MultiDb.Init(GlobalInfo.DatabaseType);

            var customers = new List<Customer>();

            foreach (GridViewRowInfo row in gvSQLServer.MasterTemplate.Rows)
            {
                // Convert.ToBoolean returns false for a null cell value, so rows never ticked are
                // skipped.
                if (Convert.ToBoolean(row.Cells["Import"].Value))
                {
                    customers.Add(row.DataBoundItem as Customer);
                }
            }

            // An empty selection ends the method before the confirmation question.
            if (customers.Count == 0)
            {
                RadMessageBox.Show("No customers for transfer selected!", "Information", MessageBoxButtons.OK);
                return;
            }
            if (RadMessageBox.Show("Transfer selected customers?", "Question", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    // All children are gathered before any write, pairing each customer with its
                    // audio and session records taken from the startup SQL Server lists.
                    foreach (Customer cus in customers)
                    {
                        CustomerData d = new CustomerData();
                        d.customer = cus;
                        d.audios = GetAudiosForCustomer(cus);
                        d.sessions = GetSessionsForCustomer(cus);
                        transferList.Add(d);
                    }
                    foreach (CustomerData cd in transferList)
                    {          
                        //Copy customer
                        Customer c = new Customer();
                        Customer.CopyDataValues(cd.customer, c);
                        // The key is cleared so the copy does not carry its SQL Server ID; the
                        // audio and session copies then take c.CustomerID as read back after Save.
                        c.CustomerID = 0;
                        Customer.Save(c);

                        //Copy audio
                        foreach (Audio audio in cd.audios)
	                    {
                            Audio a = new Audio();
                            Audio.CopyDataValues(audio, a);
                            a.ID = 0;
                            // Each child is pointed at the new customer's key, not the old SQL
                            // Server one.
                            a.CustomerID = c.CustomerID;
                            Audio.Save(a);
	                    }

                        //Copy session
                        foreach (Session session in cd.sessions)
                        {
                            Session s = new Session();
                            Session.CopyDataValues(session, s);
                            s.SessionID = 0;
                            // The acoustician reference is cleared rather than copied with the
                            // other session values.
                            s.AcousticianID = null;
                            s.CustomerID = c.CustomerID;
                            Session.Save(s);
                        }
                    }
                        // The reset and rebind run only when every save succeeded; an exception
                        // goes straight to the catch and leaves the ticks and the right grid as
                        // they were.
                        ResetSqlServerGrid();
                        BindDBIsamGrid();                    
                }
                catch (Exception ex)
                {
                    RadMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                    Tracing.AddError(ex);
                }
            }
        }

        /// <summary>
        /// Scans the whole SQL Server audio list by CustomerID; for customer 7 with audio rows for
        /// customers 7, 3 and 7, it returns the two rows for 7.
        /// </summary>
        private List<Audio> GetAudiosForCustomer(Customer cus)
        {
            List<Audio> audios = new List<Audio>();
            foreach (Audio audio in audioSqlServer)
            {
                if (audio.CustomerID == cus.CustomerID)
                {
                    audios.Add(audio);
                }
            }
            return audios;
        }

        /// <summary>
        /// Same linear match as for audio, over the SQL Server session list; a customer with no
        /// sessions gets an empty list, and the copy loop then does nothing.
        /// </summary>
        private List<Session> GetSessionsForCustomer(Customer cus)
        {
            List<Session> sessions = new List<Session>();
            foreach (Session session in sessionSqlServer)
            {
                if (session.CustomerID == cus.CustomerID)
                {
                    sessions.Add(session);
                }
            }
            return sessions;
        }

        /// <summary>
        /// Ticks Import on every left-hand row; nothing is written until Transfer is confirmed.
        /// </summary>
        private void SelectAll()
        {
            foreach (GridViewDataRowInfo row in gvSQLServer.MasterTemplate.Rows)
            {
                row.Cells["Import"].Value = true;
            }
        }

        /// <summary>
        /// Holds one customer together with its children, so Transfer can gather every record
        /// before starting to write.
        /// </summary>
        private struct CustomerData
        {
            public Customer customer;
            public List<Audio> audios;
            public List<Session> sessions;
        }

    }
}
