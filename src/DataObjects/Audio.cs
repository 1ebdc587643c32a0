/*
 * Maps rows of the audio table to Audio objects and back, for either SQL Server or a DBIsam
 * database reached through ODBC, chosen by GlobalInfo.DatabaseType at each call. Reads go through
 * Get, which runs a statement via MultiDb and builds one object per row, with Fetch filling the
 * fields. Save looks up the stored row by ID, then either inserts or updates only the columns
 * whose values differ from it. Delete removes a row by ID. Save and Delete take an optional
 * transaction and open and end their own when given none, and the instance methods wrap the static
 * ones. Two static helpers turn text entries of the form key, number, '=', number into point lists
 * per key and write them back out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.Odbc;
using System.Drawing;
using LorvoNia.DataAccess;
using LorvoNia.Helpers;
using DatabaseType = LorvoNia.Helpers.MultiDb.DatabaseType;

namespace LorvoNia.DataObjects
{
    /// <summary>
    /// Each instance holds one audio row. Fetch, Refresh and CopyDataValues write the backing
    /// fields directly, bypassing the property setters, while outside callers go through the
    /// properties.
    /// </summary>
    public class Audio : DataObject
    {
        /// <summary>
        /// Every finder appends its where clause to this text, so it must stay a plain select with
        /// no where or order clause. The select * makes every column that Fetch reads by name
        /// available.
        /// </summary>
        private static string defaultSelectStmt = @"select * from audio";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Audio()
        {
            // These defaults match the values Fetch uses for null columns, so a new object and one
            // loaded from an all-null row hold the same values. An ID of 0 also makes Save insert,
            // as long as no stored row has ID 0.
            iD = 0;
            customerID = 0;
            changed = DateTime.Today;
            dataLeft = string.Empty;
            dataRight = string.Empty;
            coment = string.Empty;
            dataLeftAC3 = string.Empty;
            dataRightAC3 = string.Empty;
            // The names passed here must match the property names used in the PropertyChanged
            // events.
            InitRequiredState();
        }

        /// <summary>
        /// Reader Constructor
        /// </summary>
        /// <param name="reader"></param>
        private Audio(DbDataReader reader, DbTransaction transaction) : this()
        {
            // this() has already set the defaults and required state; Fetch then overwrites every
            // field from the reader's current row.
            Fetch(reader, transaction);
        }

        private int iD;
        private int customerID;
        private DateTime changed;
        private string dataLeft;
        private string dataRight;
        private string coment;
        private string dataLeftAC3;
        private string dataRightAC3;

        #region Meta Data

        /// <summary>
        /// TableName and IdColumnName are static so finders and callers can use them without an
        /// instance; GetTableName and GetIdColumnName return the same strings for DataObject.
        /// </summary>
        public static string TableName
        {
            get
            {
                return "audio";
            }
        }

        public static string IdColumnName
        {
            get
            {
                return "ID";
            }
        }

        public int ID
        {
            get
            {
                return iD;
            }
            set
            {
                if (iD != value)
                {
                    iD = value;
                    // Setters raise PropertyChanged only when the value differs. The event name is
                    // the same string that Refresh passes to IsModified, so renaming a property
                    // means changing both.
                    OnPropertyChanged(new PropertyChangedEventArgs("ID"));
                }
            }
        }
        public int CustomerID
        {
            get
            {
                return customerID;
            }
            set
            {
                if (customerID != value)
                {
                    customerID = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("CustomerID"));
                }
            }
        }
        public DateTime Changed
        {
            get
            {
                return changed;
            }
            set
            {
                if (changed != value)
                {
                    changed = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Changed"));
                }
            }
        }
        public string DataLeft
        {
            get
            {
                return dataLeft;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no event.
                if (dataLeft != value)
                {
                    dataLeft = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DataLeft"));
                }
            }
        }
        public string DataRight
        {
            get
            {
                return dataRight;
            }
            set
            {
                if (dataRight != value)
                {
                    dataRight = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DataRight"));
                }
            }
        }
        public string Coment
        {
            get
            {
                return coment;
            }
            set
            {
                if (coment != value)
                {
                    coment = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Coment"));
                }
            }
        }
        public string DataLeftAC3
        {
            get
            {
                return dataLeftAC3;
            }
            set
            {
                if (dataLeftAC3 != value)
                {
                    dataLeftAC3 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DataLeftAC3"));
                }
            }
        }
        public string DataRightAC3
        {
            get
            {
                return dataRightAC3;
            }
            set
            {
                if (dataRightAC3 != value)
                {
                    dataRightAC3 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DataRightAC3"));
                }
            }
        }

        #endregion

        #region DataObject Implementation

        /// <summary>
        /// Returns the static name, so instance and static callers see the same table.
        /// </summary>
        public override string GetTableName()
        {
            return TableName;
        }


        public override string GetIdColumnName()
        {
            return IdColumnName;
        }


        #endregion

        #region Instance Methods

        public void InitRequiredState()
        {
            // Only CustomerID and Changed are flagged as required; the other columns are not.
            SetRequiredState("CustomerID", true);
            SetRequiredState("Changed", true);
        }

        public void Fill(DbDataReader reader)
        {
            // Loads from the reader's current row without a transaction; the caller must already
            // have called Read.
            Fetch(reader, null);
        }

        public void CopyDataValues(Audio target)
        {
            // Copies this object's fields into target, ID included.
            CopyDataValues(this, target);
        }

        /// <summary>
        /// The instance wrappers pass this to the static Save and Delete, with no transaction
        /// unless one is given.
        /// </summary>
        public override void Save()
        {
            Save(this);
        }

        public void Delete()
        {
            Delete(this);
        }
        public void Delete(DbTransaction transaction)
        {
            Delete(this, transaction);
        }


        /// <summary>
        /// All Refresh overloads end in Refresh(bool, DbTransaction), and the default keeps local
        /// edits.
        /// </summary>
        public void Refresh()
        {
            this.Refresh(false);
        }
        public void Refresh(bool full)
        {
            this.Refresh(full, null);
        }
        public void Refresh(DbTransaction transaction)
        {
            Refresh(false, transaction);
        }
        public void Refresh(bool full, DbTransaction transaction)
        {
            // The row must still exist, because GetByID returns null when no row has this ID and
            // reading temp would then throw.
            Audio temp = Audio.GetByID(this.ID, transaction);
            if (!full)
            {
                // Only columns without pending edits are overwritten, and ID is never reloaded.
                // Example: if DataLeft was set locally and Coment changed in the database,
                // DataLeft keeps the local value while Coment takes the stored one.
                if (!IsModified("CustomerID")) customerID = temp.customerID;
                if (!IsModified("Changed")) changed = temp.changed;
                if (!IsModified("DataLeft")) dataLeft = temp.dataLeft;
                if (!IsModified("DataRight")) dataRight = temp.dataRight;
                if (!IsModified("Coment")) coment = temp.coment;
                if (!IsModified("DataLeftAC3")) dataLeftAC3 = temp.dataLeftAC3;
                if (!IsModified("DataRightAC3")) dataRightAC3 = temp.dataRightAC3;
            }
            else
            {
                customerID = temp.customerID;
                changed = temp.changed;
                dataLeft = temp.dataLeft;
                dataRight = temp.dataRight;
                coment = temp.coment;
                dataLeftAC3 = temp.dataLeftAC3;
                dataRightAC3 = temp.dataRightAC3;
            }
            AcceptChanges();
        }

        private void Fetch(DbDataReader reader, DbTransaction transaction)
        {
            // Each column is read by name and must be in the result set. A DBNull value falls back
            // to the constructor's default. Convert.ToInt32 accepts any numeric column type but
            // throws when a value is outside the int range.
            if (!reader.IsDBNull(reader.GetOrdinal("ID"))) iD = Convert.ToInt32(reader["ID"]);
            else iD = 0;

            if (!reader.IsDBNull(reader.GetOrdinal("CustomerID"))) customerID = Convert.ToInt32(reader["CustomerID"]);
            else customerID = 0;

            // A null Changed becomes today's date at midnight, not DateTime.MinValue.
            if (!reader.IsDBNull(reader.GetOrdinal("Changed"))) changed = Convert.ToDateTime(reader["Changed"]);
            else changed = DateTime.Today;

            if (!reader.IsDBNull(reader.GetOrdinal("DataLeft"))) dataLeft = Convert.ToString(reader["DataLeft"]);
            else dataLeft = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("DataRight"))) dataRight = Convert.ToString(reader["DataRight"]);
            else dataRight = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Coment"))) coment = Convert.ToString(reader["Coment"]);
            else coment = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("DataLeftAC3"))) dataLeftAC3 = Convert.ToString(reader["DataLeftAC3"]);
            else dataLeftAC3 = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("DataRightAC3"))) dataRightAC3 = Convert.ToString(reader["DataRightAC3"]);
            else dataRightAC3 = string.Empty;

            // Because the fields were set directly, no PropertyChanged fires while loading.
            // OnDataObjectLoaded is raised last, once every field holds the row's value.
            AcceptChanges();

            OnDataObjectLoaded(EventArgs.Empty);
        }

        public static void CopyDataValues(Audio source, Audio target)
        {
            // Copies the raw fields, ID included, without raising PropertyChanged or calling
            // AcceptChanges, so nothing on target beyond these fields is touched.
            target.iD = source.iD;
            target.customerID = source.customerID;
            target.changed = source.changed;
            target.dataLeft = source.dataLeft;
            target.dataRight = source.dataRight;
            target.coment = source.coment;
            target.dataLeftAC3 = source.dataLeftAC3;
            target.dataRightAC3 = source.dataRightAC3;
        }

        #endregion

        #region Static Finders

        public static List<Audio> GetAll()
        {
            return GetAll(null);
        }

        public static List<Audio> GetAll(DbTransaction transaction)
        {
            // Rows come back in whatever order the database returns them, since the statement has
            // no order by.
            return Get(defaultSelectStmt, transaction);
        }

        public static Audio GetByID(long id)
        {
            return GetByID(id, null);
        }

        public static Audio GetByID(long id, DbTransaction transaction)
        {
            List<Audio> objects = null;
            // The statement text and parameter style depend on the database: SQL Server takes a
            // named parameter, while the ODBC driver takes a positional '?'.
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                string sqlSelectStatement = defaultSelectStmt + "  where [ID] = @__identity";
                objects = Get(sqlSelectStatement, transaction, new SqlParameter("@__identity", id));
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                string sqlSelectStatement = defaultSelectStmt + "  where ID = ?";
                objects = Get(sqlSelectStatement, transaction, new OdbcParameter("?", id));
            }

            // When several rows match, only the first is returned, and when none match the result
            // is null.
            if (objects.Count > 0)
                return objects[0];
            else
                return null;
        }

        #endregion

        #region CRUD Methods

        internal static List<Audio> Get(string stmt, DbTransaction transaction, params DbParameter[] parameters)
        {
            List<Audio> objectList = new List<Audio>();
            // The using block disposes the reader even if building an object throws. Each row
            // becomes an Audio through the private constructor.
            using (DbDataReader reader = MultiDb.ExecuteReader(stmt, transaction, parameters))
            {
                while (reader.Read())
                    objectList.Add(new Audio(reader, transaction));

                reader.Close();
            }
            return objectList;
        }

        public static void Save(Audio ob)
        {
            Save(ob, null);
        }

        public static void Save(Audio ob, DbTransaction transaction)
        {
            // OnDataObjectSaving is raised before any database access.
            ob.OnDataObjectSaving(EventArgs.Empty);

            // The stored row decides between insert and update: no row with ob.ID means insert.
            // For an update it is also the baseline the object is compared against column by
            // column, in place of the object's own change tracking.
            Audio original = Audio.GetByID(ob.ID, transaction);
            string qs = string.Empty;
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                if (original == null)
                {
                    // The column and value lists end with a comma that TrimEnd removes, so every
                    // entry can be written the same way.
                    qs = "insert into audio ([CustomerID],[Changed],[DataLeft],[DataRight],[Coment],[DataLeftAC3],[DataRightAC3],";
                    qs = qs.TrimEnd(new char[] { ',', ' ' });
                    qs += ") values (@CustomerID,@Changed,@DataLeft,@DataRight,@Coment,@DataLeftAC3,@DataRightAC3,";
                    qs = qs.TrimEnd(new char[] { ',', ' ' });
                    qs += ") ";
                    // scope_identity returns the key generated by this insert in the current scope
                    // and passes it back through the output parameter @__identity.
                    qs += "; select @__identity = scope_identity() ";

                    bool mustEndTransaction = false;
                    // A transaction is opened only when the caller gave none, and only then is it
                    // committed, rolled back and disposed here. A caller's transaction is left for
                    // the caller to end.
                    if (transaction == null)
                    {
                        transaction = SqlDb.BeginTransaction();
                        mustEndTransaction = true;
                    }

                    try
                    {
                        SqlParameter identity = new SqlParameter("@__identity", SqlDbType.BigInt);
                        identity.Direction = ParameterDirection.Output;
                        List<DbParameter> parameters = new List<DbParameter>();
                        parameters.Add(identity);
                        parameters.Add(new SqlParameter("@CustomerID", ob.CustomerID));
                        parameters.Add(new SqlParameter("@Changed", ob.Changed));
                        // Empty strings are stored as NULL. Fetch turns NULL back into an empty
                        // string, so the value reads back as empty.
                        parameters.Add(new SqlParameter("@DataLeft", ob.DataLeft == string.Empty ? (object)DBNull.Value : (object)ob.DataLeft));
                        parameters.Add(new SqlParameter("@DataRight", ob.DataRight == string.Empty ? (object)DBNull.Value : (object)ob.DataRight));
                        parameters.Add(new SqlParameter("@Coment", ob.Coment == string.Empty ? (object)DBNull.Value : (object)ob.Coment));
                        parameters.Add(new SqlParameter("@DataLeftAC3", ob.DataLeftAC3 == string.Empty ? (object)DBNull.Value : (object)ob.DataLeftAC3));
                        parameters.Add(new SqlParameter("@DataRightAC3", ob.DataRightAC3 == string.Empty ? (object)DBNull.Value : (object)ob.DataRightAC3));
                        MultiDb.ExecuteCommand(qs, transaction, parameters.ToArray());
                        // Setting ID through the property raises PropertyChanged for ID. The
                        // bigint output value is converted to int, so a key above the int range
                        // would throw here.
                        ob.ID = Convert.ToInt32(identity.Value);

                        if (mustEndTransaction) MultiDb.CommitTransaction(transaction);
                    }
                    catch (Exception ex)
                    {
                        if (mustEndTransaction) MultiDb.RollbackTransaction(transaction);
                        // The bare throw rethrows the original exception, with its stack trace,
                        // after the rollback.
                        throw;
                    }
                    finally
                    {
                        if (mustEndTransaction) transaction.Dispose();
                    }
                }
                else
                {
                    List<DbParameter> parameters = new List<DbParameter>();
                    qs = "update audio set ";
                    // A column goes into the update only if it differs from the stored row.
                    // Example: stored Coment 'a', object Coment 'b', everything else equal, gives
                    // "update audio set [Coment] = @Coment where [ID] = @__identity" with two
                    // parameters.
                    if (original.CustomerID != ob.CustomerID)
                    {
                        qs += "[CustomerID] = @CustomerID, ";
                        parameters.Add(new SqlParameter("@CustomerID", ob.CustomerID));
                    }
                    if (original.Changed != ob.Changed)
                    {
                        qs += "[Changed] = @Changed, ";
                        parameters.Add(new SqlParameter("@Changed", ob.Changed));
                    }
                    if (original.DataLeft != ob.DataLeft)
                    {
                        qs += "[DataLeft] = @DataLeft, ";
                        parameters.Add(new SqlParameter("@DataLeft", ob.DataLeft == string.Empty ? (object)DBNull.Value : (object)ob.DataLeft));
                    }
                    if (original.DataRight != ob.DataRight)
                    {
                        qs += "[DataRight] = @DataRight, ";
                        parameters.Add(new SqlParameter("@DataRight", ob.DataRight == string.Empty ? (object)DBNull.Value : (object)ob.DataRight));
                    }
                    if (original.Coment != ob.Coment)
                    {
                        qs += "[Coment] = @Coment, ";
                        parameters.Add(new SqlParameter("@Coment", ob.Coment == string.Empty ? (object)DBNull.Value : (object)ob.Coment));
                    }
                    if (original.DataLeftAC3 != ob.DataLeftAC3)
                    {
                        qs += "[DataLeftAC3] = @DataLeftAC3, ";
                        parameters.Add(new SqlParameter("@DataLeftAC3", ob.DataLeftAC3 == string.Empty ? (object)DBNull.Value : (object)ob.DataLeftAC3));
                    }
                    if (original.DataRightAC3 != ob.DataRightAC3)
                    {
                        qs += "[DataRightAC3] = @DataRightAC3, ";
                        parameters.Add(new SqlParameter("@DataRightAC3", ob.DataRightAC3 == string.Empty ? (object)DBNull.Value : (object)ob.DataRightAC3));
                    }

                    bool saveWithoutNullValues = false;
                    bool saveAtAll = true;

                    // With both flags as set here, the update runs only when at least one column
                    // differs. When none differs, no statement is sent and no transaction is
                    // opened.
                    if (parameters.Count > 0 || saveWithoutNullValues)
                    {
                        // Removes the ', ' left after the last assignment before the where clause
                        // is added.
                        qs = qs.TrimEnd(new char[] { ',', ' ' });
                        parameters.Add(new SqlParameter("@__identity", ob.ID));
                        qs += " where [ID] = @__identity";

                        bool mustEndTransaction = false;
                        if (transaction == null)
                        {
                            transaction = SqlDb.BeginTransaction();
                            mustEndTransaction = true;
                        }

                        try
                        {
                            if (saveAtAll) MultiDb.ExecuteCommand(qs, transaction, parameters.ToArray());

                            if (mustEndTransaction) MultiDb.CommitTransaction(transaction);
                        }
                        catch (Exception ex)
                        {
                            if (mustEndTransaction) MultiDb.RollbackTransaction(transaction);
                            throw;
                        }
                        finally
                        {
                            if (mustEndTransaction) transaction.Dispose();
                        }
                    }
                }
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                if (original == null)
                {
                    qs = "insert into Audio (CustomerID,Changed,DataLeft,DataRight,Coment,DataLeftAC3,DataRightAC3,";
                    qs = qs.TrimEnd(new char[] { ',', ' ' });
                    // The seven '?' placeholders are bound by position, so the parameters below
                    // must be added in column order.
                    qs += ") values (?,?,?,?,?,?,?,";
                    qs = qs.TrimEnd(new char[] { ',', ' ' });
                    qs += ") ";

                    // As on SQL Server, a transaction is opened here only when the caller passed
                    // none, so the insert and the select of its key below run together.
                    bool mustEndTransaction = false;
                    if (transaction == null)
                    {
                        transaction = MultiDb.BeginTransaction();
                        mustEndTransaction = true;
                    }

                    //DBNull values are not allowed in prepared command
                    try
                    {
                        List<DbParameter> parameters = new List<DbParameter>();
                        parameters.Add(new OdbcParameter("?", ob.CustomerID));
                        parameters.Add(new OdbcParameter("?", ob.Changed));
                        parameters.Add(new OdbcParameter("?", ob.DataLeft));
                        parameters.Add(new OdbcParameter("?", ob.DataRight));
                        parameters.Add(new OdbcParameter("?", ob.Coment));
                        parameters.Add(new OdbcParameter("?", ob.DataLeftAC3));
                        parameters.Add(new OdbcParameter("?", ob.DataRightAC3));
                        MultiDb.ExecuteCommand(qs, transaction, parameters.ToArray());

                        // The new ID is taken as the largest ID in the table after the insert,
                        // within the same transaction, so no other insert lands in between.
                        ob.ID = Convert.ToInt32(MultiDb.ExecuteScalar("select max(ID) from Audio", transaction));
                        if (mustEndTransaction) MultiDb.CommitTransaction(transaction);
                    }
                    catch (Exception ex)
                    {
                        if (mustEndTransaction) MultiDb.RollbackTransaction(transaction);
                        throw;
                    }
                    finally
                    {
                        if (mustEndTransaction) transaction.Dispose();
                    }
                }
                else
                {
                    // ODBC parameters are positional: each '?' takes the parameter added at the
                    // same point. The ID is added last to match the '?' in the where clause.
                    List<OdbcParameter> parameters = new List<OdbcParameter>();
                    qs = "update Audio set ";
                    if (original.CustomerID != ob.CustomerID)
                    {
                        qs += "CustomerID = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.CustomerID));
                    }
                    if (original.Changed != ob.Changed)
                    {
                        qs += "Changed = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.Changed));
                    }
                    if (original.DataLeft != ob.DataLeft)
                    {
                        qs += "DataLeft = ?, ";
                        // Unlike the SQL Server branch, an empty string is sent as it is, not as
                        // NULL.
                        parameters.Add(new OdbcParameter("?", ob.DataLeft));
                    }
                    if (original.DataRight != ob.DataRight)
                    {
                        qs += "DataRight = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.DataRight));
                    }
                    if (original.Coment != ob.Coment)
                    {
                        qs += "Coment = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.Coment));
                    }
                    if (original.DataLeftAC3 != ob.DataLeftAC3)
                    {
                        qs += "DataLeftAC3 = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.DataLeftAC3));
                    }
                    if (original.DataRightAC3 != ob.DataRightAC3)
                    {
                        qs += "DataRightAC3 = ?, ";
                        parameters.Add(new OdbcParameter("?", ob.DataRightAC3));
                    }

                    bool saveWithoutNullValues = false;
                    bool saveAtAll = true;

                    // No transaction is opened in this branch. The update runs in the caller's
                    // transaction, or in none when null was passed.
                    if (parameters.Count > 0 || saveWithoutNullValues)
                    {
                        qs = qs.TrimEnd(new char[] { ',', ' ' });
                        parameters.Add(new OdbcParameter("?", ob.ID));
                        qs += " where ID = ?";

                        try
                        {
                            if (saveAtAll) MultiDb.ExecuteCommand(qs, transaction, parameters.ToArray());
                        }
                        catch (Exception ex)
                        {
                            // The error is rethrown unchanged; there is no transaction opened here
                            // to roll back.
                            throw;
                        }
                    }
                }
            }
            // Reached after a successful insert or update, and also when the update found no
            // differing column and sent nothing.
            ob.AcceptChanges();

            // An exception in any branch leaves the method before this point, so Saved is raised
            // only after a save that did not throw.
            ob.OnDataObjectSaved(EventArgs.Empty);
        }

        public static void Delete(long objectID)
        {
            Delete(objectID, null);
        }

        /// <summary>
        /// When no row has this ID, GetByID returns null and nothing is deleted.
        /// </summary>
        public static void Delete(long objectID, DbTransaction transaction)
        {
            // The row is loaded first, so the delete events are raised on an object holding the
            // stored values.
            Audio ob = Audio.GetByID(objectID, transaction);
            if (ob != null)
                Delete(ob, transaction);
        }

        public static void Delete(Audio ob)
        {
            Delete(ob, null);
        }

        public static void Delete(Audio ob, DbTransaction transaction)
        {
            // Deleting is raised before the transaction starts. Deleted is raised only after the
            // delete and any commit succeed, since an exception is rethrown before reaching it.
            ob.OnDataObjectDeleting(EventArgs.Empty);

            bool mustEndTransaction = false;
            if (transaction == null)
            {
                transaction = MultiDb.BeginTransaction();
                mustEndTransaction = true;
            }

            try
            {
                string qs = string.Empty;
                DbParameter parameter = null;
                if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
                {
                    // "delete audio" without "from" is valid T-SQL; the DBIsam form spells out
                    // "delete from".
                    qs = "delete audio where [ID] = @__identity";
                    parameter = new SqlParameter("@__identity", ob.ID);
                }
                else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
                {
                    qs = "delete from Audio where ID = ?";
                    parameter = new OdbcParameter("?", ob.ID);
                }
                // If the row is already gone, the statement affects no rows and no error is raised
                // here. The object keeps its ID either way.
                MultiDb.ExecuteCommand(qs, transaction, parameter);

                if (mustEndTransaction) MultiDb.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                if (mustEndTransaction) MultiDb.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                if (mustEndTransaction) transaction.Dispose();
            }

            ob.OnDataObjectDeleted(EventArgs.Empty);
        }

        /// <summary>
        /// GetByCustomerID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Audio GetByCustomerID(long id)
        {
            // Runs outside any transaction and returns only the first matching row, or null when
            // there is none. With several rows for one customer, which row comes first depends on
            // the database, since no order is given.
            List<Audio> objects = null;

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                string sqlSelectStatement = defaultSelectStmt + "  where CustomerID = @CusID";
                objects = Get(sqlSelectStatement, null, new SqlParameter("@CusID", id));
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                string sqlSelectStatement = defaultSelectStmt + "  where CustomerID = ?";
                objects = Get(sqlSelectStatement, null, new OdbcParameter("?", id));
            }
            
            if (objects.Count > 0)
                return objects[0];
            else
                return null;
        }

        #endregion

        #region Audiogram helper methods

        /// <summary>
        /// Parses entries such as LL1000=30 into three point lists keyed LL, KL and US. Each entry
        /// containing '=' yields a two-character prefix, a number before '=' and a number after it.
        /// </summary>
        public static Dictionary<string, List<Point>> ConvertSOLVIZAFit2AudiogramValuesToSOLVIZAFitpan(string values)
        {
            // Only pairs whose first number is in this list and whose second is in the next one
            // (140 down to -10 in steps of 5) are kept. All other pairs are dropped without an
            // error.
            List<int> graphFrequencies = new List<int>() { 100, 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 10000 };
            List<int> graphDb = new List<int>() { 140, 135, 130, 125, 120, 115, 110, 105, 100, 95, 90, 85, 80, 75, 70, 65, 60, 55, 50, 45, 40, 35, 30, 25, 20, 15, 10, 5, 0, -5, -10 };

           
            Dictionary<string, List<Point>> graphs = new Dictionary<string, List<Point>>();
            // All three keys are added up front, so callers get empty lists, not missing keys,
            // when no entry matches.
            graphs.Add("LL", new List<Point>());
            graphs.Add("KL", new List<Point>());
            graphs.Add("US", new List<Point>());

            StringBuilder sb = new StringBuilder(values);
            // Only the CRLF pair is turned into ';', so the input must separate entries with CRLF
            // or ';'. Empty pieces, such as the one after a trailing separator, are removed by the
            // split.
            sb.Replace("\r\n", ";");
            string s = sb.ToString();
            string[] audiogramValues = s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          
            foreach (string value in audiogramValues)
            {
                string v = value;
                // Entries without '=' are skipped. Example: LL1000=30 gives what LL, f 1000 and db
                // 30. BC500=45 gives 500 and 45 under key KL. LL1000=32 is dropped because 32 is
                // not a listed level.
                if (value.Contains("="))
                {
                    string what = value.Substring(0, 2);
                    v = v.Remove(0, 2);
                    string f = v.Substring(0, v.IndexOf("="));
                    v = v.Remove(0, v.IndexOf("=")+1);
                    string db = v;

                    // Convert.ToInt32 throws a FormatException when f or db is not a whole number,
                    // for example in LL1k=30, and that ends the whole parse.
                    if (graphFrequencies.Contains(Convert.ToInt32(f)))
                    {
                        if (graphDb.Contains(Convert.ToInt32(db)))
                        {
                            // Prefixes other than LL, BC and US are ignored, and BC entries are
                            // stored under key KL.
                            if (what.Equals("LL"))
                            {
                                graphs["LL"].Add(new Point(Convert.ToInt32(f), Convert.ToInt32(db)));
                            }
                            else if (what.Equals("BC"))
                            {
                                graphs["KL"].Add(new Point(Convert.ToInt32(f), Convert.ToInt32(db)));
                            }
                            else if (what.Equals("US"))
                            {
                                graphs["US"].Add(new Point(Convert.ToInt32(f), Convert.ToInt32(db)));
                            }
                        }
                    }
                }
            }

            return graphs;
        }

        /// <summary>
        /// Writes one line per point: the key as it stands, then X, '=' and Y. Example: key LL with
        /// point (1000, 30) gives LL1000=30. Points follow list order within each key, and keys
        /// follow the dictionary's enumeration order.
        /// </summary>
        public static string GetGraphDictionary(Dictionary<string, List<Point>> graphs)
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, List<Point>> kvp in graphs)
            {
                foreach (Point point in kvp.Value)
                {
                    // AppendLine ends each line with Environment.NewLine, which is CRLF on
                    // Windows.
                    sb.AppendLine(string.Format("{0}{1}={2}", kvp.Key, point.X, point.Y));
                }
            }

            return sb.ToString();
        }


        #endregion
    }
}
