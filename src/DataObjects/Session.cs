/*
 * Maps rows of the sessions table to Session objects and writes them back, against either SQL
 * Server (named @ parameters) or a DBIsam database reached through ODBC (positional ? parameters),
 * picked at each call by GlobalInfo.DatabaseType. Every read goes through Get, which runs a
 * statement through MultiDb.ExecuteReader and builds one object per row with the private
 * constructor. That constructor's Fetch copies each column into a field, turning NULL into an
 * empty string, null, 0 or false, and then calls AcceptChanges. Save first reloads the stored row
 * by SessionID: when none is found it inserts and writes the new key back into SessionID,
 * otherwise it updates only the columns whose values differ from the stored row. Delete, both
 * inserts and the SQL Server update open, commit and dispose their own transaction when the caller
 * passes none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNia.Helpers;
using System.Data.Common;
using System.ComponentModel;
using System.Data;

namespace LorvoNia.DataObjects
{
    /// <summary>
    /// One row of the sessions table held as plain fields. It calls helpers from its base class
    /// DataAccess.DataObject (OnPropertyChanged, SetRequiredState, IsModified, AcceptChanges and
    /// the OnDataObject* event raisers) at fixed points: property setters, construction, Refresh,
    /// Fetch, Save and Delete. The static members hold all database access, so an instance never
    /// keeps a connection or a transaction of its own.
    /// </summary>
    public class Session : DataAccess.DataObject
    {
        #region Members

        /// <summary>
        /// Primary key of the row. It is 0 on a new object and after Fetch reads a NULL key. Save
        /// sets it after an insert, and GetByID, Refresh, update and delete all use it as the row
        /// key. Refresh never overwrites it, because it is the key Refresh looks the row up by.
        /// </summary>
        private int sessionID;
        /// <summary>
        /// Required column: InitRequiredState marks it, and GetByCustomerID filters on it. A NULL
        /// read from the database becomes 0, and Save always sends the plain int, never DBNull.
        /// </summary>
        private int customerID;
        /// <summary>
        /// Optional link. Null here is sent as DBNull by both database branches of Save, and a NULL
        /// column is read back as null, so the value round-trips unchanged.
        /// </summary>
        private Nullable<int> acousticianID;
        /// <summary>
        /// The string fields use string.Empty for "no value". Fetch maps NULL to string.Empty. The
        /// SQL Server branch of Save writes string.Empty as NULL, so on that database an empty
        /// string and NULL read back as the same empty value. The ODBC branch passes the string
        /// unchanged.
        /// </summary>
        private string sessionName;
        /// <summary>
        /// Nullable so a NULL column can be represented. A new object starts with the local time of
        /// construction, but a row whose Date column is NULL loads as null, not as the current
        /// time.
        /// </summary>
        private Nullable<DateTime> date;
        /// <summary>
        /// The device, product, serial number and ext params fields come in Left/Right pairs. Each
        /// member of a pair is read, compared and written on its own, with no rule linking the two
        /// sides.
        /// </summary>
        private string deviceNameLeft;
        private string deviceNameRight;
        private string deviceDataLeft;
        private string deviceDataRight;
        private string notes;
        private string productLeft;
        private string productRight;
        private string serialnumberLeft;
        private string serialnumberRight;
        /// <summary>
        /// Defaults to true on a new object, but a NULL column loads as false. GetByCustomerID
        /// returns only rows where this column is true, so a session saved with false never appears
        /// in that list.
        /// </summary>
        private bool isPanRecord;
        /// <summary>
        /// The eight FeMode fields (Left/Right for P1 to P4) start at -1 on a new object, which
        /// Save writes as the number -1. A NULL column loads as null, which the SQL Server branch
        /// writes back as DBNull. So -1 and null are different stored values, and the update
        /// comparison treats them as a change.
        /// </summary>
        private Nullable<int> leftFeModeP1;
        private Nullable<int> rightFeModeP1;
        private Nullable<int> leftFeModeP2;
        private Nullable<int> rightFeModeP2;
        private Nullable<int> leftFeModeP3;
        private Nullable<int> rightFeModeP3;
        private Nullable<int> leftFeModeP4;
        private Nullable<int> rightFeModeP4;
        private string extParamsLeft;
        private string extParamsRight;
        /// <summary>
        /// Last data column. The order of fields here matches the order used in Fetch, Refresh,
        /// CopyDataValues and both insert statements, which makes a missed column easy to spot when
        /// one is added.
        /// </summary>
        private string evokeIndicators;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds an unsaved object. SessionID 0 normally makes Save take the insert path, since
        /// GetByID(0) finds no row unless a row with key 0 exists.
        /// </summary>
        public Session()
        {
            this.sessionID = 0;
            this.customerID = 0;
            this.acousticianID = null;
            this.sessionName = string.Empty;
            // Local time, taken once when the object is built. A later Save stores this moment
            // unless Date is changed or set to null first.
            this.date = DateTime.Now;
            this.deviceNameLeft = string.Empty;
            this.deviceNameRight = string.Empty;
            this.deviceDataLeft = string.Empty;
            this.deviceDataRight = string.Empty;
            this.notes = string.Empty;
            this.productLeft = string.Empty;
            this.productRight = string.Empty;
            this.serialnumberLeft = string.Empty;
            this.serialnumberRight = string.Empty;
            // New objects default to true, so they are included by GetByCustomerID once saved.
            // This differs from Fetch, which uses false for a NULL column.
            this.isPanRecord = true;
            // -1 rather than null, so a freshly built session stores -1 in every FeMode column on
            // its first insert.
            this.leftFeModeP1 = -1;
            this.rightFeModeP1 = -1;
            this.leftFeModeP2 = -1;
            this.rightFeModeP2 = -1;
            this.leftFeModeP3 = -1;
            this.rightFeModeP3 = -1;
            this.leftFeModeP4 = -1;
            this.rightFeModeP4 = -1;
            this.extParamsLeft = string.Empty;
            this.extParamsRight = string.Empty;
            this.evokeIndicators = string.Empty;
            // Runs last so the two required flags are set on every instance. The reader
            // constructor also runs this body through this(), so loaded objects get the same
            // flags.
            this.InitRequiredState();
        }

        /// <summary>
        /// Used within the class only by Get, once per row. Chaining to this() first sets every
        /// default and the required flags. Fetch then overwrites all 26 fields from the reader's
        /// current row and calls AcceptChanges, so the object starts unmodified.
        /// </summary>
        private Session(System.Data.Common.DbDataReader reader, DbTransaction transaction)
            : this()
        {
            this.Fetch(reader, transaction);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returned by GetTableName for the base class. The SQL strings in this class spell the
        /// table name themselves ("sessions" and "Sessions"), so changing this value does not
        /// change which table they use.
        /// </summary>
        public static string TableName
        {
            get { return "sessions"; }
        }

        /// <summary>
        /// Returned by GetIdColumnName. As with TableName, the key column is written out literally
        /// in GetByID, Save and Delete, so those statements do not read this value.
        /// </summary>
        public static string IdColumnName
        {
            get { return "SessionID"; }
        }

        /// <summary>
        /// Each setter follows the same pattern: it raises PropertyChanged with the property's own
        /// name only when the new value differs, so assigning the current value again is silent.
        /// Save assigns the new key through this setter after an insert, which raises the event for
        /// SessionID.
        /// </summary>
        public int SessionID
        {
            get { return this.sessionID; }
            set
            {
                if (this.sessionID != value)
                {
                    this.sessionID = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SessionID"));
                }
            }
        }

        /// <summary>
        /// Direct field writes in Fetch, Refresh and CopyDataValues skip this setter, so those
        /// paths raise no PropertyChanged for CustomerID.
        /// </summary>
        public int CustomerID
        {
            get { return this.customerID; }
            set
            {
                if (this.customerID != value)
                {
                    this.customerID = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CustomerID"));
                }
            }
        }

        /// <summary>
        /// The lifted != on Nullable&lt;int&gt; treats null and null as equal and null and 5 as
        /// different. Setting null on a null value raises nothing, while setting 5 on null raises
        /// the event.
        /// </summary>
        public Nullable<int> AcousticianID
        {
            get { return this.acousticianID; }
            set
            {
                if (this.acousticianID != value)
                {
                    this.acousticianID = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcousticianID"));
                }
            }
        }

        /// <summary>
        /// String != compares contents, not references, so assigning an equal string built
        /// elsewhere raises no event. null and string.Empty count as different, so setting null on
        /// an empty name raises it.
        /// </summary>
        public string SessionName
        {
            get { return this.sessionName; }
            set
            {
                if (this.sessionName != value)
                {
                    this.sessionName = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SessionName"));
                }
            }
        }

        /// <summary>
        /// Nullable&lt;DateTime&gt; comparison. Two nulls are equal, and two times differing only
        /// in ticks are different, so assigning DateTime.Now again almost always raises the event.
        /// </summary>
        public Nullable<DateTime> Date
        {
            get { return this.date; }
            set
            {
                if (this.date != value)
                {
                    this.date = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Date"));
                }
            }
        }

        public string DeviceNameLeft
        {
            get { return this.deviceNameLeft; }
            set
            {
                if (this.deviceNameLeft != value)
                {
                    this.deviceNameLeft = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DeviceNameLeft"));
                }
            }
        }

        public string DeviceNameRight
        {
            get { return this.deviceNameRight; }
            set
            {
                if (this.deviceNameRight != value)
                {
                    this.deviceNameRight = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DeviceNameRight"));
                }
            }
        }

        public string DeviceDataLeft
        {
            get { return this.deviceDataLeft; }
            set
            {
                if (this.deviceDataLeft != value)
                {
                    this.deviceDataLeft = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DeviceDataLeft"));
                }
            }
        }

        public string DeviceDataRight
        {
            get { return this.deviceDataRight; }
            set
            {
                if (this.deviceDataRight != value)
                {
                    this.deviceDataRight = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DeviceDataRight"));
                }
            }
        }

        public string Notes
        {
            get { return this.notes; }
            set
            {
                if (this.notes != value)
                {
                    this.notes = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Notes"));
                }
            }
        }

        public string ProductLeft
        {
            get { return this.productLeft; }
            set
            {
                if (this.productLeft != value)
                {
                    this.productLeft = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ProductLeft"));
                }
            }
        }

        public string ProductRight
        {
            get { return this.productRight; }
            set
            {
                if (this.productRight != value)
                {
                    this.productRight = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ProductRight"));
                }
            }
        }

        public string SerialnumberLeft
        {
            get { return this.serialnumberLeft; }
            set
            {
                if (this.serialnumberLeft != value)
                {
                    this.serialnumberLeft = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SerialnumberLeft"));
                }
            }
        }

        public string SerialnumberRight
        {
            get { return this.serialnumberRight; }
            set
            {
                if (this.serialnumberRight != value)
                {
                    this.serialnumberRight = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SerialnumberRight"));
                }
            }
        }

        /// <summary>
        /// Drives the IsPanRecord filter in GetByCustomerID. Changing it through this setter raises
        /// PropertyChanged, and Save then includes the column in the update.
        /// </summary>
        public bool IsPanRecord
        {
            get { return this.isPanRecord; }
            set
            {
                if (this.isPanRecord != value)
                {
                    this.isPanRecord = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsPanRecord"));
                }
            }
        }

        /// <summary>
        /// The same change check applies to the other FeMode properties. Moving from the -1 default
        /// to null counts as a change and raises the event.
        /// </summary>
        public Nullable<int> LeftFeModeP1
        {
            get { return this.leftFeModeP1; }
            set
            {
                if (this.leftFeModeP1 != value)
                {
                    this.leftFeModeP1 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("LeftFeModeP1"));
                }
            }
        }

        public Nullable<int> RightFeModeP1
        {
            get { return this.rightFeModeP1; }
            set
            {
                if (this.rightFeModeP1 != value)
                {
                    this.rightFeModeP1 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RightFeModeP1"));
                }
            }
        }

        public Nullable<int> LeftFeModeP2
        {
            get { return this.leftFeModeP2; }
            set
            {
                if (this.leftFeModeP2 != value)
                {
                    this.leftFeModeP2 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("LeftFeModeP2"));
                }
            }
        }

        public Nullable<int> RightFeModeP2
        {
            get { return this.rightFeModeP2; }
            set
            {
                if (this.rightFeModeP2 != value)
                {
                    this.rightFeModeP2 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RightFeModeP2"));
                }
            }
        }

        public Nullable<int> LeftFeModeP3
        {
            get { return this.leftFeModeP3; }
            set
            {
                if (this.leftFeModeP3 != value)
                {
                    this.leftFeModeP3 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("LeftFeModeP3"));
                }
            }
        }

        public Nullable<int> RightFeModeP3
        {
            get { return this.rightFeModeP3; }
            set
            {
                if (this.rightFeModeP3 != value)
                {
                    this.rightFeModeP3 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RightFeModeP3"));
                }
            }
        }

        public Nullable<int> LeftFeModeP4
        {
            get { return this.leftFeModeP4; }
            set
            {
                if (this.leftFeModeP4 != value)
                {
                    this.leftFeModeP4 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("LeftFeModeP4"));
                }
            }
        }

        public Nullable<int> RightFeModeP4
        {
            get { return this.rightFeModeP4; }
            set
            {
                if (this.rightFeModeP4 != value)
                {
                    this.rightFeModeP4 = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RightFeModeP4"));
                }
            }
        }

        /// <summary>
        /// A string property like the others: an empty value is stored as NULL on SQL Server and as
        /// an empty string through ODBC.
        /// </summary>
        public string ExtParamsLeft
        {
            get { return this.extParamsLeft; }
            set
            {
                if (this.extParamsLeft != value)
                {
                    this.extParamsLeft = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ExtParamsLeft"));
                }
            }
        }

        public string ExtParamsRight
        {
            get { return this.extParamsRight; }
            set
            {
                if (this.extParamsRight != value)
                {
                    this.extParamsRight = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ExtParamsRight"));
                }
            }
        }

        /// <summary>
        /// Last property. Its Save handling matches the other strings, and it is the last column in
        /// both insert statements.
        /// </summary>
        public string EvokeIndicators
        {
            get { return this.evokeIndicators; }
            set
            {
                if (this.evokeIndicators != value)
                {
                    this.evokeIndicators = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EvokeIndicators"));
                }
            }
        }


        #endregion

        #region Members
        #region DataObject Members

        /// <summary>
        /// Lets the base class get the table name without knowing the concrete type. It returns the
        /// same value as the static TableName.
        /// </summary>
        public override string GetTableName()
        {
            return TableName;
        }

        /// <summary>
        /// Returns the static IdColumnName, "SessionID", for the base class.
        /// </summary>
        public override string GetIdColumnName()
        {
            return IdColumnName;
        }

        #endregion
        #endregion

        #region Custom Members
        #region Public

        /// <summary>
        /// Marks CustomerID and IsPanRecord as required through the base class. The constructor
        /// already calls this, so calling it again only sets the same two flags again.
        /// </summary>
        public void InitRequiredState()
        {
            this.SetRequiredState("CustomerID", true);
            this.SetRequiredState("IsPanRecord", true);
        }

        /// <summary>
        /// Loads the reader's current row into this object. The caller must have called Read and
        /// the row must contain every column Fetch asks for, because GetOrdinal throws
        /// IndexOutOfRangeException for a missing column. No transaction is passed.
        /// </summary>
        public void Fill(DbDataReader reader)
        {
            this.Fetch(reader, null);
        }

        /// <summary>
        /// Copies this object's fields into target, including SessionID, through the static
        /// overload below.
        /// </summary>
        public void CopyDataValues(Session target)
        {
            CopyDataValues(this, target);
        }

        /// <summary>
        /// Saves this object using the static Save with no transaction, so the insert or SQL Server
        /// update runs in a transaction opened for the call.
        /// </summary>
        public override void Save()
        {
            Save(this);
        }

        /// <summary>
        /// Deletes this object's row in a transaction opened and committed by the static Delete.
        /// </summary>
        public void Delete()
        {
            Delete(this);
        }

        /// <summary>
        /// Deletes inside the caller's transaction. Committing or rolling it back is left to the
        /// caller.
        /// </summary>
        public void Delete(System.Data.Common.DbTransaction transaction)
        {
            Delete(this, transaction);
        }

        /// <summary>
        /// Reloads only the columns that IsModified reports as unchanged, with no transaction.
        /// </summary>
        public void Refresh()
        {
            this.Refresh(false);
        }

        /// <summary>
        /// full = true discards local edits and reloads every column. false keeps edited values.
        /// </summary>
        public void Refresh(bool full)
        {
            this.Refresh(full, null);
        }

        /// <summary>
        /// Partial reload that reads through the caller's transaction, so it sees rows that
        /// transaction has written but not yet committed.
        /// </summary>
        public void Refresh(DbTransaction transaction)
        {
            this.Refresh(false, transaction);
        }

        /// <summary>
        /// Reloads the stored row by SessionID and copies its values into this object. The row must
        /// still exist, because GetByID returns null when none matches.
        /// </summary>
        public void Refresh(bool full, DbTransaction transaction)
        {
            // Builds a second, temporary Session from the database. Only its fields are used, and
            // nothing else refers to it afterwards.
            Session refreshOb = Session.GetByID(this.SessionID, transaction);
            // Partial mode keeps any column IsModified reports as changed. For example, if only
            // Notes was edited locally, Notes keeps the local text and the other columns take the
            // stored values.
            if (!full)
            {
                // Fields are written directly, not through the setters, so no PropertyChanged is
                // raised for any reloaded column.
                if (!this.IsModified("CustomerID")) this.customerID = refreshOb.customerID;
                if (!this.IsModified("AcousticianID")) this.acousticianID = refreshOb.acousticianID;
                if (!this.IsModified("SessionName")) this.sessionName = refreshOb.sessionName;
                if (!this.IsModified("Date")) this.date = refreshOb.date;
                if (!this.IsModified("DeviceNameLeft")) this.deviceNameLeft = refreshOb.deviceNameLeft;
                if (!this.IsModified("DeviceNameRight")) this.deviceNameRight = refreshOb.deviceNameRight;
                if (!this.IsModified("DeviceDataLeft")) this.deviceDataLeft = refreshOb.deviceDataLeft;
                if (!this.IsModified("DeviceDataRight")) this.deviceDataRight = refreshOb.deviceDataRight;
                if (!this.IsModified("Notes")) this.notes = refreshOb.notes;
                if (!this.IsModified("ProductLeft")) this.productLeft = refreshOb.productLeft;
                if (!this.IsModified("ProductRight")) this.productRight = refreshOb.productRight;
                if (!this.IsModified("SerialnumberLeft")) this.serialnumberLeft = refreshOb.serialnumberLeft;
                if (!this.IsModified("SerialnumberRight")) this.serialnumberRight = refreshOb.serialnumberRight;
                if (!this.IsModified("IsPanRecord")) this.isPanRecord = refreshOb.isPanRecord;
                if (!this.IsModified("LeftFeModeP1")) this.leftFeModeP1 = refreshOb.leftFeModeP1;
                if (!this.IsModified("RightFeModeP1")) this.rightFeModeP1 = refreshOb.rightFeModeP1;
                if (!this.IsModified("LeftFeModeP2")) this.leftFeModeP2 = refreshOb.leftFeModeP2;
                if (!this.IsModified("RightFeModeP2")) this.rightFeModeP2 = refreshOb.rightFeModeP2;
                if (!this.IsModified("LeftFeModeP3")) this.leftFeModeP3 = refreshOb.leftFeModeP3;
                if (!this.IsModified("RightFeModeP3")) this.rightFeModeP3 = refreshOb.rightFeModeP3;
                if (!this.IsModified("LeftFeModeP4")) this.leftFeModeP4 = refreshOb.leftFeModeP4;
                if (!this.IsModified("RightFeModeP4")) this.rightFeModeP4 = refreshOb.rightFeModeP4;
                if (!this.IsModified("ExtParamsLeft")) this.extParamsLeft = refreshOb.extParamsLeft;
                if (!this.IsModified("ExtParamsRight")) this.extParamsRight = refreshOb.extParamsRight;
                if (!this.IsModified("EvokeIndicators")) this.evokeIndicators = refreshOb.evokeIndicators;
            }
            else
            {
                // Full mode overwrites every data field except sessionID, so local edits are lost
                // even for columns marked as modified.
                this.customerID = refreshOb.customerID;
                this.acousticianID = refreshOb.acousticianID;
                this.sessionName = refreshOb.sessionName;
                this.date = refreshOb.date;
                this.deviceNameLeft = refreshOb.deviceNameLeft;
                this.deviceNameRight = refreshOb.deviceNameRight;
                this.deviceDataLeft = refreshOb.deviceDataLeft;
                this.deviceDataRight = refreshOb.deviceDataRight;
                this.notes = refreshOb.notes;
                this.productLeft = refreshOb.productLeft;
                this.productRight = refreshOb.productRight;
                this.serialnumberLeft = refreshOb.serialnumberLeft;
                this.serialnumberRight = refreshOb.serialnumberRight;
                this.isPanRecord = refreshOb.isPanRecord;
                this.leftFeModeP1 = refreshOb.leftFeModeP1;
                this.rightFeModeP1 = refreshOb.rightFeModeP1;
                this.leftFeModeP2 = refreshOb.leftFeModeP2;
                this.rightFeModeP2 = refreshOb.rightFeModeP2;
                this.leftFeModeP3 = refreshOb.leftFeModeP3;
                this.rightFeModeP3 = refreshOb.rightFeModeP3;
                this.leftFeModeP4 = refreshOb.leftFeModeP4;
                this.rightFeModeP4 = refreshOb.rightFeModeP4;
                this.extParamsLeft = refreshOb.extParamsLeft;
                this.extParamsRight = refreshOb.extParamsRight;
                this.evokeIndicators = refreshOb.evokeIndicators;
            }

            // Runs in both modes. Afterwards the object counts as unmodified, including the edited
            // columns a partial refresh kept, so a partial refresh followed by Save still writes
            // those values only if they differ from the stored row.
            this.AcceptChanges();
        }

        #endregion
        #region Private

        /// <summary>
        /// Copies every column of the reader's current row into the fields. Columns are looked up
        /// by name, so their order in the result set does not matter, but each name must be
        /// present. The transaction parameter is not used here.
        /// </summary>
        private void Fetch(System.Data.Common.DbDataReader reader, System.Data.Common.DbTransaction transaction)
        {
            // IsDBNull checks each column before conversion, because Convert.ToInt32 on DBNull
            // throws InvalidCastException. A NULL key becomes 0.
            if (!reader.IsDBNull(reader.GetOrdinal("SessionID")))
                this.sessionID = Convert.ToInt32(reader["SessionID"]);
            else
                this.sessionID = 0;
            // NULL becomes 0, matching the constructor default.
            if (!reader.IsDBNull(reader.GetOrdinal("CustomerID")))
                this.customerID = Convert.ToInt32(reader["CustomerID"]);
            else
                this.customerID = 0;
            // NULL becomes null, so the object shows no link, the same as a new object.
            if (!reader.IsDBNull(reader.GetOrdinal("AcousticianID")))
                this.acousticianID = Convert.ToInt32(reader["AcousticianID"]);
            else
                this.acousticianID = null;
            // Convert.ToString is used for every text column, and NULL becomes string.Empty rather
            // than null.
            if (!reader.IsDBNull(reader.GetOrdinal("SessionName")))
                this.sessionName = Convert.ToString(reader["SessionName"]);
            else
                this.sessionName = string.Empty;
            // A NULL Date becomes null, unlike the constructor, which uses the current time.
            if (!reader.IsDBNull(reader.GetOrdinal("Date")))
                this.date = Convert.ToDateTime(reader["Date"]);
            else
                this.date = null;
            if (!reader.IsDBNull(reader.GetOrdinal("DeviceNameLeft")))
                this.deviceNameLeft = Convert.ToString(reader["DeviceNameLeft"]);
            else
                this.deviceNameLeft = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("DeviceNameRight")))
                this.deviceNameRight = Convert.ToString(reader["DeviceNameRight"]);
            else
                this.deviceNameRight = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("DeviceDataLeft")))
                this.deviceDataLeft = Convert.ToString(reader["DeviceDataLeft"]);
            else
                this.deviceDataLeft = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("DeviceDataRight")))
                this.deviceDataRight = Convert.ToString(reader["DeviceDataRight"]);
            else
                this.deviceDataRight = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("Notes")))
                this.notes = Convert.ToString(reader["Notes"]);
            else
                this.notes = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("ProductLeft")))
                this.productLeft = Convert.ToString(reader["ProductLeft"]);
            else
                this.productLeft = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("ProductRight")))
                this.productRight = Convert.ToString(reader["ProductRight"]);
            else
                this.productRight = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("SerialnumberLeft")))
                this.serialnumberLeft = Convert.ToString(reader["SerialnumberLeft"]);
            else
                this.serialnumberLeft = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("SerialnumberRight")))
                this.serialnumberRight = Convert.ToString(reader["SerialnumberRight"]);
            else
                this.serialnumberRight = string.Empty;
            // Convert.ToBoolean accepts a bool or a numeric value from the provider, for example 1
            // gives true and 0 gives false. NULL becomes false, unlike the constructor default of
            // true.
            if (!reader.IsDBNull(reader.GetOrdinal("IsPanRecord")))
                this.isPanRecord = Convert.ToBoolean(reader["IsPanRecord"]);
            else
                this.isPanRecord = false;
            // NULL becomes null, not the -1 a new object starts with. A stored -1 loads as -1.
            if (!reader.IsDBNull(reader.GetOrdinal("LeftFeModeP1")))
                this.leftFeModeP1 = Convert.ToInt32(reader["LeftFeModeP1"]);
            else
                this.leftFeModeP1 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("RightFeModeP1")))
                this.rightFeModeP1 = Convert.ToInt32(reader["RightFeModeP1"]);
            else
                this.rightFeModeP1 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("LeftFeModeP2")))
                this.leftFeModeP2 = Convert.ToInt32(reader["LeftFeModeP2"]);
            else
                this.leftFeModeP2 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("RightFeModeP2")))
                this.rightFeModeP2 = Convert.ToInt32(reader["RightFeModeP2"]);
            else
                this.rightFeModeP2 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("LeftFeModeP3")))
                this.leftFeModeP3 = Convert.ToInt32(reader["LeftFeModeP3"]);
            else
                this.leftFeModeP3 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("RightFeModeP3")))
                this.rightFeModeP3 = Convert.ToInt32(reader["RightFeModeP3"]);
            else
                this.rightFeModeP3 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("LeftFeModeP4")))
                this.leftFeModeP4 = Convert.ToInt32(reader["LeftFeModeP4"]);
            else
                this.leftFeModeP4 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("RightFeModeP4")))
                this.rightFeModeP4 = Convert.ToInt32(reader["RightFeModeP4"]);
            else
                this.rightFeModeP4 = null;
            if (!reader.IsDBNull(reader.GetOrdinal("ExtParamsLeft")))
                this.extParamsLeft = Convert.ToString(reader["ExtParamsLeft"]);
            else
                this.extParamsLeft = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("ExtParamsRight")))
                this.extParamsRight = Convert.ToString(reader["ExtParamsRight"]);
            else
                this.extParamsRight = string.Empty;
            if (!reader.IsDBNull(reader.GetOrdinal("EvokeIndicators")))
                this.evokeIndicators = Convert.ToString(reader["EvokeIndicators"]);
            else
                this.evokeIndicators = string.Empty;
            // Marks the freshly loaded values as unmodified before any listener runs, so
            // IsModified is false for every column when the loaded event fires.
            this.AcceptChanges();
            // Raised last, once every field holds the row's values.
            this.OnDataObjectLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Copies all 26 fields from source to target, bypassing the target's setters, so the
        /// target raises no PropertyChanged. AcceptChanges is not called, so the target's modified
        /// state is left as it was.
        /// </summary>
        public static void CopyDataValues(Session source, Session target)
        {
            // The key is copied too, so saving target afterwards looks up and changes the same row
            // as source rather than inserting a new one, provided that row exists.
            target.sessionID = source.sessionID;
            target.customerID = source.customerID;
            target.acousticianID = source.acousticianID;
            target.sessionName = source.sessionName;
            target.date = source.date;
            target.deviceNameLeft = source.deviceNameLeft;
            target.deviceNameRight = source.deviceNameRight;
            target.deviceDataLeft = source.deviceDataLeft;
            target.deviceDataRight = source.deviceDataRight;
            target.notes = source.notes;
            target.productLeft = source.productLeft;
            target.productRight = source.productRight;
            target.serialnumberLeft = source.serialnumberLeft;
            target.serialnumberRight = source.serialnumberRight;
            target.isPanRecord = source.isPanRecord;
            target.leftFeModeP1 = source.leftFeModeP1;
            target.rightFeModeP1 = source.rightFeModeP1;
            target.leftFeModeP2 = source.leftFeModeP2;
            target.rightFeModeP2 = source.rightFeModeP2;
            target.leftFeModeP3 = source.leftFeModeP3;
            target.rightFeModeP3 = source.rightFeModeP3;
            target.leftFeModeP4 = source.leftFeModeP4;
            target.rightFeModeP4 = source.rightFeModeP4;
            target.extParamsLeft = source.extParamsLeft;
            target.extParamsRight = source.extParamsRight;
            // Strings are references and the other fields are values, so after the copy target
            // shares the same string instances as source, which cannot be altered in place.
            target.evokeIndicators = source.evokeIndicators;
        }

        #endregion
        #endregion

        #region Static Members
        #region Public

        /// <summary>
        /// Reads every row of sessions in one list, with no transaction.
        /// </summary>
        public static List<Session> GetAll()
        {
            return Get(Session.defaultSelectStmt, null);
        }

        /// <summary>
        /// Same query, run through the caller's transaction.
        /// </summary>
        public static List<Session> GetAll(System.Data.Common.DbTransaction transaction)
        {
            return Get(Session.defaultSelectStmt, transaction);
        }

        /// <summary>
        /// Looks up one row by key outside any transaction.
        /// </summary>
        public static Session GetByID(long id)
        {
            return Session.GetByID(id, null);
        }

        /// <summary>
        /// Returns the session whose SessionID equals id, or null when no row matches.
        /// </summary>
        public static Session GetByID(long id, System.Data.Common.DbTransaction transaction)
        {
            List<Session> list = null;
            // The key is bound as a parameter in both dialects, named on SQL Server and positional
            // on ODBC. The WHERE clause is appended to defaultSelectStmt, which is why that
            // statement must not end in a clause of its own.
            if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
                list = Session.Get(Session.defaultSelectStmt + "  where [SessionID] = @__identity", transaction, new System.Data.SqlClient.SqlParameter("@__identity", id));
            else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
                list = Session.Get(Session.defaultSelectStmt + "  where SessionID = ?", transaction, new System.Data.Odbc.OdbcParameter("?", id));
            // The key is unique, so at most one row is expected. If several came back, only the
            // first would be returned.
            if (list.Count > 0)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// Runs any statement whose result has every column Fetch reads and turns each row into a
        /// Session. An empty result gives an empty list, not null. The parameters are passed
        /// through to MultiDb.ExecuteReader unchanged.
        /// </summary>
        internal static List<Session> Get(string stmt, DbTransaction transaction, params DbParameter[] parameters)
        {
            List<Session> retVal = new List<Session>();
            // The using block disposes the reader even when Fetch throws part-way through, for
            // example on a missing column.
            using (DbDataReader reader = MultiDb.ExecuteReader(stmt, transaction, parameters))
            {
                // Each Read advances to the next row, and the private constructor copies that row
                // before the loop moves on.
                while (reader.Read())
                    retVal.Add(new Session(reader, transaction));
                // Closes the reader explicitly before disposal, so the connection is free for the
                // next statement, such as the insert or update that follows in Save.
                reader.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Saves without a caller transaction, so the paths that open their own transaction do so.
        /// </summary>
        public static void Save(Session ob)
        {
            Session.Save(ob, null);
        }

        /// <summary>
        /// Inserts or updates ob depending on whether a row with its SessionID exists. ob must not
        /// be null. On success ob is marked unchanged and the saved event is raised. If anything
        /// throws, neither happens.
        /// </summary>
        public static void Save(Session ob, DbTransaction transaction)
        {
            // Raised before the existence check, so a handler can still change ob's values and
            // those changes are saved.
            ob.OnDataObjectSaving(EventArgs.Empty);
            // Reads the stored row through the same transaction. The values it returns are both
            // the insert-or-update test and the baseline each column is compared against in the
            // update branches.
            Session savedOb = Session.GetByID(ob.SessionID, transaction);
            string stmt = string.Empty;
            if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
            {
                // No stored row: insert every column except SessionID and let the database assign
                // the key.
                if (savedOb == null)
                {
                    stmt = "insert into sessions ([CustomerID],[AcousticianID],[SessionName],[Date],[DeviceNameLeft],[DeviceNameRight],[DeviceDataLeft],[DeviceDataRight],[Notes],[ProductLeft],[ProductRight],[SerialnumberLeft],[SerialnumberRight],[IsPanRecord],[LeftFeModeP1],[RightFeModeP1],[LeftFeModeP2],[RightFeModeP2],[LeftFeModeP3],[RightFeModeP3],[LeftFeModeP4],[RightFeModeP4],[ExtParamsLeft],[ExtParamsRight],[EvokeIndicators],";
                    // TrimEnd removes the trailing comma left by the column list. The same step
                    // closes the values list below. Together they give "insert into sessions (...)
                    // values (...)" with no dangling comma.
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    stmt += ") values (@CustomerID,@AcousticianID,@SessionName,@Date,@DeviceNameLeft,@DeviceNameRight,@DeviceDataLeft,@DeviceDataRight,@Notes,@ProductLeft,@ProductRight,@SerialnumberLeft,@SerialnumberRight,@IsPanRecord,@LeftFeModeP1,@RightFeModeP1,@LeftFeModeP2,@RightFeModeP2,@LeftFeModeP3,@RightFeModeP3,@LeftFeModeP4,@RightFeModeP4,@ExtParamsLeft,@ExtParamsRight,@EvokeIndicators,";
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    stmt += ") ";
                    // A second statement in the same batch copies scope_identity(), the key
                    // generated by this insert in this scope, into the output parameter.
                    stmt += "; select @__identity = scope_identity() ";
                    // True only when this method opened the transaction. Only then does it commit,
                    // roll back and dispose it. A transaction passed by the caller is left for the
                    // caller to finish.
                    bool existingTransaction = false;
                    if (transaction == null)
                    {
                        transaction = SqlDb.BeginTransaction();
                        existingTransaction = true;
                    }
                    try
                    {
                        // BigInt output parameter that receives the new key from the batch. It is
                        // added to the list first, but named parameters can be in any order.
                        System.Data.IDataParameter outparm = new System.Data.SqlClient.SqlParameter("@__identity", System.Data.SqlDbType.BigInt);
                        outparm.Direction = System.Data.ParameterDirection.Output;
                        List<DbParameter> parameters = new List<DbParameter>();
                        parameters.Add((System.Data.Common.DbParameter)outparm);
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@CustomerID", ob.CustomerID));
                        // Null nullable values are sent as DBNull.Value. The cast to object boxes
                        // the value for the parameter.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@AcousticianID", (ob.AcousticianID == null) ? System.DBNull.Value : (object)ob.AcousticianID));
                        // An empty string is stored as NULL. For example, a session with no name
                        // saves NULL in SessionName, and Fetch later reads that back as
                        // string.Empty.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SessionName", (ob.SessionName == string.Empty) ? System.DBNull.Value : (object)ob.SessionName));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@Date", (ob.Date == null) ? System.DBNull.Value : (object)ob.Date));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceNameLeft", (ob.DeviceNameLeft == string.Empty) ? System.DBNull.Value : (object)ob.DeviceNameLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceNameRight", (ob.DeviceNameRight == string.Empty) ? System.DBNull.Value : (object)ob.DeviceNameRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceDataLeft", (ob.DeviceDataLeft == string.Empty) ? System.DBNull.Value : (object)ob.DeviceDataLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceDataRight", (ob.DeviceDataRight == string.Empty) ? System.DBNull.Value : (object)ob.DeviceDataRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@Notes", (ob.Notes == string.Empty) ? System.DBNull.Value : (object)ob.Notes));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ProductLeft", (ob.ProductLeft == string.Empty) ? System.DBNull.Value : (object)ob.ProductLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ProductRight", (ob.ProductRight == string.Empty) ? System.DBNull.Value : (object)ob.ProductRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SerialnumberLeft", (ob.SerialnumberLeft == string.Empty) ? System.DBNull.Value : (object)ob.SerialnumberLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SerialnumberRight", (ob.SerialnumberRight == string.Empty) ? System.DBNull.Value : (object)ob.SerialnumberRight));
                        // The bool is passed as it is, and SqlClient maps it to a bit parameter.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@IsPanRecord", ob.IsPanRecord));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP1", (ob.LeftFeModeP1 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP1));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP1", (ob.RightFeModeP1 == null) ? System.DBNull.Value : (object)ob.RightFeModeP1));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP2", (ob.LeftFeModeP2 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP2));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP2", (ob.RightFeModeP2 == null) ? System.DBNull.Value : (object)ob.RightFeModeP2));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP3", (ob.LeftFeModeP3 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP3));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP3", (ob.RightFeModeP3 == null) ? System.DBNull.Value : (object)ob.RightFeModeP3));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP4", (ob.LeftFeModeP4 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP4));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP4", (ob.RightFeModeP4 == null) ? System.DBNull.Value : (object)ob.RightFeModeP4));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ExtParamsLeft", (ob.ExtParamsLeft == string.Empty) ? System.DBNull.Value : (object)ob.ExtParamsLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ExtParamsRight", (ob.ExtParamsRight == string.Empty) ? System.DBNull.Value : (object)ob.ExtParamsRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@EvokeIndicators", (ob.EvokeIndicators == string.Empty) ? System.DBNull.Value : (object)ob.EvokeIndicators));
                        List<System.Data.Common.DbParameter> parms = parameters;
                        // Runs insert and key select as one command, so the output parameter is
                        // filled when it returns.
                        MultiDb.ExecuteCommand(stmt, transaction, parms.ToArray());
                        // The generated key, returned as a 64-bit number, is narrowed to int. For
                        // example, 57 becomes SessionID 57, while a key above int.MaxValue would
                        // make Convert.ToInt32 throw OverflowException. The assignment goes
                        // through the setter, so PropertyChanged fires for SessionID.
                        ob.SessionID = Convert.ToInt32(outparm.Value);
                        // Commit only a transaction opened here. With a caller's transaction, the
                        // insert and new key stay uncommitted until the caller commits.
                        if (existingTransaction)
                        {
                            MultiDb.CommitTransaction(transaction);
                        }
                    }
                    catch (Exception)
                    {
                        // Undo the insert only when this method owns the transaction. Then rethrow
                        // so the caller sees the original exception and ob is not marked as saved.
                        if (existingTransaction)
                        {
                            MultiDb.RollbackTransaction(transaction);
                        }
                        throw;
                    }
                    finally
                    {
                        // Runs after commit or rollback on both outcomes, and disposes only the
                        // transaction this method created.
                        if (existingTransaction)
                        {
                            transaction.Dispose();
                        }
                    }
                }
                else
                {
                    // Stored row exists: build an UPDATE containing only columns whose current
                    // value differs from savedOb. The SET clause and its parameter list grow
                    // together, one column at a time.
                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                    stmt = "update sessions set ";
                    // Each comparison uses the stored row, not the object's modified state, so a
                    // value changed and then changed back produces no column.
                    if (savedOb.CustomerID != ob.CustomerID)
                    {
                        stmt += "[CustomerID] = @CustomerID, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@CustomerID", ob.CustomerID));
                    }
                    if (savedOb.AcousticianID != ob.AcousticianID)
                    {
                        stmt += "[AcousticianID] = @AcousticianID, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@AcousticianID", (ob.AcousticianID == null) ? System.DBNull.Value : (object)ob.AcousticianID));
                    }
                    // String comparison by content. If the stored name is NULL it loads as
                    // string.Empty, so setting the name to "" counts as no change.
                    if (savedOb.SessionName != ob.SessionName)
                    {
                        stmt += "[SessionName] = @SessionName, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SessionName", (ob.SessionName == string.Empty) ? System.DBNull.Value : (object)ob.SessionName));
                    }
                    // Nullable comparison: null against a stored NULL is equal, and any difference
                    // in the DateTime value, even in ticks, adds the column.
                    if (savedOb.Date != ob.Date)
                    {
                        stmt += "[Date] = @Date, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@Date", (ob.Date == null) ? System.DBNull.Value : (object)ob.Date));
                    }
                    if (savedOb.DeviceNameLeft != ob.DeviceNameLeft)
                    {
                        stmt += "[DeviceNameLeft] = @DeviceNameLeft, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceNameLeft", (ob.DeviceNameLeft == string.Empty) ? System.DBNull.Value : (object)ob.DeviceNameLeft));
                    }
                    if (savedOb.DeviceNameRight != ob.DeviceNameRight)
                    {
                        stmt += "[DeviceNameRight] = @DeviceNameRight, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceNameRight", (ob.DeviceNameRight == string.Empty) ? System.DBNull.Value : (object)ob.DeviceNameRight));
                    }
                    if (savedOb.DeviceDataLeft != ob.DeviceDataLeft)
                    {
                        stmt += "[DeviceDataLeft] = @DeviceDataLeft, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceDataLeft", (ob.DeviceDataLeft == string.Empty) ? System.DBNull.Value : (object)ob.DeviceDataLeft));
                    }
                    if (savedOb.DeviceDataRight != ob.DeviceDataRight)
                    {
                        stmt += "[DeviceDataRight] = @DeviceDataRight, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@DeviceDataRight", (ob.DeviceDataRight == string.Empty) ? System.DBNull.Value : (object)ob.DeviceDataRight));
                    }
                    if (savedOb.Notes != ob.Notes)
                    {
                        stmt += "[Notes] = @Notes, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@Notes", (ob.Notes == string.Empty) ? System.DBNull.Value : (object)ob.Notes));
                    }
                    if (savedOb.ProductLeft != ob.ProductLeft)
                    {
                        stmt += "[ProductLeft] = @ProductLeft, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ProductLeft", (ob.ProductLeft == string.Empty) ? System.DBNull.Value : (object)ob.ProductLeft));
                    }
                    if (savedOb.ProductRight != ob.ProductRight)
                    {
                        stmt += "[ProductRight] = @ProductRight, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ProductRight", (ob.ProductRight == string.Empty) ? System.DBNull.Value : (object)ob.ProductRight));
                    }
                    if (savedOb.SerialnumberLeft != ob.SerialnumberLeft)
                    {
                        stmt += "[SerialnumberLeft] = @SerialnumberLeft, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SerialnumberLeft", (ob.SerialnumberLeft == string.Empty) ? System.DBNull.Value : (object)ob.SerialnumberLeft));
                    }
                    if (savedOb.SerialnumberRight != ob.SerialnumberRight)
                    {
                        stmt += "[SerialnumberRight] = @SerialnumberRight, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@SerialnumberRight", (ob.SerialnumberRight == string.Empty) ? System.DBNull.Value : (object)ob.SerialnumberRight));
                    }
                    // Plain bool comparison, since this field is never null.
                    if (savedOb.IsPanRecord != ob.IsPanRecord)
                    {
                        stmt += "[IsPanRecord] = @IsPanRecord, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@IsPanRecord", ob.IsPanRecord));
                    }
                    if (savedOb.LeftFeModeP1 != ob.LeftFeModeP1)
                    {
                        stmt += "[LeftFeModeP1] = @LeftFeModeP1, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP1", (ob.LeftFeModeP1 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP1));
                    }
                    if (savedOb.RightFeModeP1 != ob.RightFeModeP1)
                    {
                        stmt += "[RightFeModeP1] = @RightFeModeP1, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP1", (ob.RightFeModeP1 == null) ? System.DBNull.Value : (object)ob.RightFeModeP1));
                    }
                    if (savedOb.LeftFeModeP2 != ob.LeftFeModeP2)
                    {
                        stmt += "[LeftFeModeP2] = @LeftFeModeP2, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP2", (ob.LeftFeModeP2 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP2));
                    }
                    if (savedOb.RightFeModeP2 != ob.RightFeModeP2)
                    {
                        stmt += "[RightFeModeP2] = @RightFeModeP2, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP2", (ob.RightFeModeP2 == null) ? System.DBNull.Value : (object)ob.RightFeModeP2));
                    }
                    if (savedOb.LeftFeModeP3 != ob.LeftFeModeP3)
                    {
                        stmt += "[LeftFeModeP3] = @LeftFeModeP3, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP3", (ob.LeftFeModeP3 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP3));
                    }
                    if (savedOb.RightFeModeP3 != ob.RightFeModeP3)
                    {
                        stmt += "[RightFeModeP3] = @RightFeModeP3, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP3", (ob.RightFeModeP3 == null) ? System.DBNull.Value : (object)ob.RightFeModeP3));
                    }
                    if (savedOb.LeftFeModeP4 != ob.LeftFeModeP4)
                    {
                        stmt += "[LeftFeModeP4] = @LeftFeModeP4, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@LeftFeModeP4", (ob.LeftFeModeP4 == null) ? System.DBNull.Value : (object)ob.LeftFeModeP4));
                    }
                    if (savedOb.RightFeModeP4 != ob.RightFeModeP4)
                    {
                        stmt += "[RightFeModeP4] = @RightFeModeP4, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@RightFeModeP4", (ob.RightFeModeP4 == null) ? System.DBNull.Value : (object)ob.RightFeModeP4));
                    }
                    if (savedOb.ExtParamsLeft != ob.ExtParamsLeft)
                    {
                        stmt += "[ExtParamsLeft] = @ExtParamsLeft, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ExtParamsLeft", (ob.ExtParamsLeft == string.Empty) ? System.DBNull.Value : (object)ob.ExtParamsLeft));
                    }
                    if (savedOb.ExtParamsRight != ob.ExtParamsRight)
                    {
                        stmt += "[ExtParamsRight] = @ExtParamsRight, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@ExtParamsRight", (ob.ExtParamsRight == string.Empty) ? System.DBNull.Value : (object)ob.ExtParamsRight));
                    }
                    if (savedOb.EvokeIndicators != ob.EvokeIndicators)
                    {
                        stmt += "[EvokeIndicators] = @EvokeIndicators, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@EvokeIndicators", (ob.EvokeIndicators == string.Empty) ? System.DBNull.Value : (object)ob.EvokeIndicators));
                    }

                    // With append false and allowSave true as set here, the condition reduces to
                    // parameters.Count > 0 and the command always runs when reached.
                    bool append = false;
                    bool allowSave = true;
                    // When nothing differs, no statement is built or run and no transaction is
                    // opened. The method still continues to AcceptChanges and the saved event.
                    if (parameters.Count > 0 || append)
                    {
                        // Removes the trailing ", " left by the last SET entry. For example, with
                        // only Notes changed the text becomes "update sessions set [Notes] =
                        // @Notes where [SessionID] = @__identity".
                        stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                        // The key parameter is added last. Named SQL Server parameters match by
                        // name, so their position does not matter.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.SqlClient.SqlParameter("@__identity", ob.SessionID));
                        stmt += " where [SessionID] = @__identity";

                        bool existingTransaction = false;
                        // Same ownership rule as the insert: the transaction is opened here only
                        // when the caller passed none.
                        if (transaction == null)
                        {
                            transaction = SqlDb.BeginTransaction();
                            existingTransaction = true;
                        }
                        try
                        {
                            // Runs the built UPDATE. With a caller's transaction, the change
                            // remains uncommitted until the caller commits.
                            if(allowSave)
                                MultiDb.ExecuteCommand(stmt, transaction, parameters.ToArray());
                            if (existingTransaction)
                            {
                                MultiDb.CommitTransaction(transaction);
                            }
                        }
                        catch (Exception)
                        {
                            // Rolls back only a transaction opened here, then rethrows with the
                            // original stack.
                            if (existingTransaction)
                            {
                                MultiDb.RollbackTransaction(transaction);
                            }
                            throw;
                        }
                        finally
                        {
                            if (existingTransaction)
                            {
                                transaction.Dispose();
                            }
                        }
                    }
                }
            }
            else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
            {
                // Statements in the ODBC branch run in the caller's transaction when one is passed.
                if (savedOb == null)
                {
                    // The columns here must match the placeholders below and the parameters
                    // added after them, in the same order.
                    stmt = "insert into Sessions (CustomerID,AcousticianID,SessionName,[Date],DeviceNameLeft,DeviceNameRight,DeviceDataLeft,DeviceDataRight,Notes,ProductLeft,ProductRight,SerialnumberLeft,SerialnumberRight,IsPanRecord,LeftFeModeP1,RightFeModeP1,LeftFeModeP2,RightFeModeP2,LeftFeModeP3,RightFeModeP3,LeftFeModeP4,RightFeModeP4,ExtParamsLeft,ExtParamsRight,EvokeIndicators,";
                    // Removes the trailing comma after the last column name. The same TrimEnd
                    // closes the placeholder list two lines down.
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    stmt += ") values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,";
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    stmt += ") ";
                    // As on SQL Server, a transaction is opened here only when the caller passed
                    // none, so the insert and the select of its key below run together.
                    bool existingTransaction = false;
                    if (transaction == null)
                    {
                        // The ODBC branch opens its transaction through MultiDb rather than SqlDb.
                        transaction = MultiDb.BeginTransaction();
                        existingTransaction = true;
                    }
                    try
                    {
                        List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                        // Positional parameters: the name "?" is not used for matching, so the
                        // order of the Add calls is the only thing that ties each value to its
                        // column.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.CustomerID));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", (ob.AcousticianID == null) ? System.DBNull.Value : (object)ob.AcousticianID));
                        // Strings go in unchanged, so an empty name is stored as an empty string
                        // here, not as NULL as on SQL Server.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SessionName));
                        // The nullable Date is passed as it is, without the DBNull conversion used
                        // for AcousticianID.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.Date));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceNameLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceNameRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceDataLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceDataRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.Notes));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ProductLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ProductRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SerialnumberLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SerialnumberRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.IsPanRecord));
                        // The FeMode values are also passed as nullable ints without conversion,
                        // so a -1 default is stored as -1.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP1));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP1));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP2));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP2));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP3));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP3));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP4));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP4));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ExtParamsLeft));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ExtParamsRight));
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.EvokeIndicators));
                        List<System.Data.Common.DbParameter> parms = parameters;
                        // Runs the INSERT. The new key is read afterwards by a separate statement,
                        // because this statement returns none.
                        MultiDb.ExecuteCommand(stmt, transaction, parms.ToArray());
                        // SessionID is taken as the largest key in the table after the insert,
                        // within the same transaction, so no other insert comes between them.
                        ob.SessionID = Convert.ToInt32(MultiDb.ExecuteScalar("select max(SessionID) from Sessions", transaction));
                        // Commits insert and key lookup together only when this method opened the
                        // transaction.
                        if (existingTransaction)
                        {
                            MultiDb.CommitTransaction(transaction);
                        }
                    }
                    catch (Exception)
                    {
                        // Rolls back only a transaction opened here, then rethrows so ob stays
                        // unmarked and no saved event fires.
                        if (existingTransaction)
                        {
                            MultiDb.RollbackTransaction(transaction);
                        }
                        throw;
                    }
                    finally
                    {
                        if (existingTransaction)
                        {
                            transaction.Dispose();
                        }
                    }
                }
                else
                {
                    // Same change-by-change comparison against the stored row as the SQL Server
                    // update, but with positional placeholders.
                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                    stmt = "update Sessions set ";
                    if (savedOb.CustomerID != ob.CustomerID)
                    {
                        stmt += "CustomerID = ?, ";
                        // The parameter is added in the same block that appends its "?", so
                        // parameter order always follows placeholder order in the SET clause.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.CustomerID));
                    }
                    if (savedOb.AcousticianID != ob.AcousticianID)
                    {
                        stmt += "AcousticianID = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", (ob.AcousticianID == null) ? System.DBNull.Value : (object)ob.AcousticianID));
                    }
                    if (savedOb.SessionName != ob.SessionName)
                    {
                        stmt += "SessionName = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SessionName));
                    }
                    if (savedOb.Date != ob.Date)
                    {
                        // Date is bracketed here as in the insert, while the other column names
                        // are not.
                        stmt += "[Date] = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.Date));
                    }
                    if (savedOb.DeviceNameLeft != ob.DeviceNameLeft)
                    {
                        stmt += "DeviceNameLeft = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceNameLeft));
                    }
                    if (savedOb.DeviceNameRight != ob.DeviceNameRight)
                    {
                        stmt += "DeviceNameRight = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceNameRight));
                    }
                    if (savedOb.DeviceDataLeft != ob.DeviceDataLeft)
                    {
                        stmt += "DeviceDataLeft = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceDataLeft));
                    }
                    if (savedOb.DeviceDataRight != ob.DeviceDataRight)
                    {
                        stmt += "DeviceDataRight = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.DeviceDataRight));
                    }
                    if (savedOb.Notes != ob.Notes)
                    {
                        stmt += "Notes = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.Notes));
                    }
                    if (savedOb.ProductLeft != ob.ProductLeft)
                    {
                        stmt += "ProductLeft = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ProductLeft));
                    }
                    if (savedOb.ProductRight != ob.ProductRight)
                    {
                        stmt += "ProductRight = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ProductRight));
                    }
                    if (savedOb.SerialnumberLeft != ob.SerialnumberLeft)
                    {
                        stmt += "SerialnumberLeft = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SerialnumberLeft));
                    }
                    if (savedOb.SerialnumberRight != ob.SerialnumberRight)
                    {
                        stmt += "SerialnumberRight = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SerialnumberRight));
                    }
                    if (savedOb.IsPanRecord != ob.IsPanRecord)
                    {
                        stmt += "IsPanRecord = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.IsPanRecord));
                    }
                    if (savedOb.LeftFeModeP1 != ob.LeftFeModeP1)
                    {
                        stmt += "LeftFeModeP1 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP1));
                    }
                    if (savedOb.RightFeModeP1 != ob.RightFeModeP1)
                    {
                        stmt += "RightFeModeP1 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP1));
                    }
                    if (savedOb.LeftFeModeP2 != ob.LeftFeModeP2)
                    {
                        stmt += "LeftFeModeP2 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP2));
                    }
                    if (savedOb.RightFeModeP2 != ob.RightFeModeP2)
                    {
                        stmt += "RightFeModeP2 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP2));
                    }
                    if (savedOb.LeftFeModeP3 != ob.LeftFeModeP3)
                    {
                        stmt += "LeftFeModeP3 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP3));
                    }
                    if (savedOb.RightFeModeP3 != ob.RightFeModeP3)
                    {
                        stmt += "RightFeModeP3 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP3));
                    }
                    if (savedOb.LeftFeModeP4 != ob.LeftFeModeP4)
                    {
                        stmt += "LeftFeModeP4 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.LeftFeModeP4));
                    }
                    if (savedOb.RightFeModeP4 != ob.RightFeModeP4)
                    {
                        stmt += "RightFeModeP4 = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.RightFeModeP4));
                    }
                    if (savedOb.ExtParamsLeft != ob.ExtParamsLeft)
                    {
                        stmt += "ExtParamsLeft = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ExtParamsLeft));
                    }
                    if (savedOb.ExtParamsRight != ob.ExtParamsRight)
                    {
                        stmt += "ExtParamsRight = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.ExtParamsRight));
                    }
                    if (savedOb.EvokeIndicators != ob.EvokeIndicators)
                    {
                        stmt += "EvokeIndicators = ?, ";
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.EvokeIndicators));
                    }

                    bool append = false;
                    bool allowSave = true;
                    // As on SQL Server, nothing runs when no column differs.
                    if (parameters.Count > 0 || append)
                    {
                        // Removes the trailing ", " from the last SET entry before the WHERE
                        // clause is added.
                        stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                        // The key value is added after all SET values because its "?" is the last
                        // placeholder in the statement.
                        parameters.Add((System.Data.Common.DbParameter)new System.Data.Odbc.OdbcParameter("?", ob.SessionID));
                        stmt += " where SessionID = ?";

                        // No transaction is opened on this path. Without a caller transaction the
                        // UPDATE runs on its own. The catch only rethrows, so a failure leaves ob
                        // unmarked.
                        try
                        {
                            if(allowSave)
                                MultiDb.ExecuteCommand(stmt, transaction, parameters.ToArray());
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            // Reached on every path that does not throw, including an update with no changed
            // columns. Afterwards ob's current values count as saved.
            ob.AcceptChanges();
            // Raised last, after any transaction opened here has been committed and disposed.
            ob.OnDataObjectSaved(EventArgs.Empty);
        }

        /// <summary>
        /// Deletes by key with no caller transaction.
        /// </summary>
        public static void Delete(long objectID)
        {
            Delete(objectID, null);
        }
        /// <summary>
        /// Loads the row first. When no row has this key, nothing is deleted and no deleting or
        /// deleted event is raised. The lookup and the delete use the same transaction.
        /// </summary>
        public static void Delete(long objectID, System.Data.Common.DbTransaction transaction)
        {
            Session ob = Session.GetByID(objectID, transaction);
            if (ob != null)
                Delete(ob, transaction);
        }

        /// <summary>
        /// Deletes ob's row in a transaction opened for the call.
        /// </summary>
        public static void Delete(Session ob)
        {
            Delete(ob, null);
        }
        /// <summary>
        /// Removes the row whose key is ob.SessionID. The object itself keeps all its values,
        /// including SessionID, so saving it again would insert a new row under a new key.
        /// </summary>
        public static void Delete(Session ob, System.Data.Common.DbTransaction transaction)
        {
            // Raised before the transaction is opened, so it fires even if the delete later fails.
            ob.OnDataObjectDeleting(EventArgs.Empty);
            bool existingTransaction = false;
            if (transaction == null)
            {
                // Opened here only when the caller passed none. existingTransaction then marks
                // that this method must finish it.
                transaction = MultiDb.BeginTransaction();
                existingTransaction = true;
            }
            try
            {
                string stmt = string.Empty;
                System.Data.Common.DbParameter param = null;
                if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
                {
                    // T-SQL allows DELETE without FROM. The key is bound as a named parameter.
                    stmt = "delete sessions where [SessionID] = @__identity";
                    param = new System.Data.SqlClient.SqlParameter("@__identity", ob.SessionID);
                }
                else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
                {
                    // The ODBC form uses the explicit FROM and a positional key.
                    stmt = "delete from Sessions where SessionID = ?";
                    param = new System.Data.Odbc.OdbcParameter("?", ob.SessionID);
                }
                // A key that matches no row deletes nothing and raises no error here.
                MultiDb.ExecuteCommand(stmt, transaction, param);
                if (existingTransaction)
                {
                    MultiDb.CommitTransaction(transaction);
                }
            }
            catch (Exception)
            {
                if (existingTransaction)
                {
                    MultiDb.RollbackTransaction(transaction);
                }
                // Rethrows after any rollback, so the deleted event below is skipped when the
                // delete fails.
                throw;
            }
            finally
            {
                if (existingTransaction)
                {
                    transaction.Dispose();
                }
            }
            // Reached only after a successful delete, and after commit when the transaction was
            // opened here.
            ob.OnDataObjectDeleted(EventArgs.Empty);
        }

        /// <summary>
        /// Returns the sessions of one customer that have IsPanRecord set, with no transaction.
        /// When DatabaseType is neither branch, the empty list created first is returned.
        /// </summary>
        public static List<Session> GetByCustomerID(int customerID)
        {
            List<Session> retVal = new List<Session>();
            // SQL Server compares the bit column with 1, and the ODBC branch compares it with the
            // literal true. Both branches select the same rows by customer and flag.
            if(GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
                retVal = Session.Get("select * from sessions where customerid = @customerID and IsPanRecord = 1", null, new System.Data.SqlClient.SqlParameter("@customerID", customerID));
            else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
                retVal = Session.Get("select * from sessions where customerid = ? and IsPanRecord = true", null, new System.Data.Odbc.OdbcParameter("?", customerID));
            // Rows with IsPanRecord false or NULL for this customer are never included.
            return retVal;
        }

        #endregion
        #endregion

        #region Static Members
        #region Private

        /// <summary>
        /// Base query for GetAll and GetByID, which append their WHERE clause to it. select * means
        /// the table must keep every column Fetch reads by name, while extra columns are ignored.
        /// </summary>
        private static string defaultSelectStmt = "select * from sessions";

        #endregion
        #endregion
    }
}
