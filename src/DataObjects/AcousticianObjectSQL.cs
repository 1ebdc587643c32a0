/*
 * Maps rows of the acoustician table to change-notifying objects and reads, inserts, updates and
 * deletes them through the SqlDb helper. Static Get runs a select and builds one object per reader
 * row through the private constructor, which calls Fetch to turn NULL columns into 0 or
 * String.Empty and mark the object unchanged. Save first looks the row up by ID: no row means an
 * insert that reads back the new identity; otherwise an update that sets only the columns
 * differing from the stored row. Save, Delete and Refresh accept an optional transaction, and when
 * none is passed, Save and Delete open, commit or roll back, and dispose their own around the SQL
 * they run. Empty strings are written as NULL, the mirror of Fetch reading NULL back as empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using LorvoNia.DataAccess;
using LorvoNia.DataObjects;
using LorvoNia.Helpers;

namespace LorvoNia.DataObjects
{
    /// <summary>
    /// One instance holds one acoustician row, and the static methods provide the table access that
    /// produces, saves and removes instances.
    /// </summary>
    public class AcousticianObjectSQL: DataObject
    {
        // sql helper and table name for this object
        private static string defaultSelectStmt = "select * from acoustician";
        /// <summary>
        /// Static table name, also returned by GetTableName; the SQL strings in this class spell
        /// the table name out themselves, so changing this value alone does not change which table
        /// they hit.
        /// </summary>
        public static string TableName
        {
            get
            {
                return "acoustician";
            }
        }
        /// <summary>
        /// Static key column name returned by GetIdColumnName; the queries below write
        /// [AcousticianID] literally rather than reading this property.
        /// </summary>
        public static string IdColumnName
        {
            get
            {
                return "AcousticianID";
            }
        }
        /// <summary>
        /// Instance override of the DataObject member, giving the same value as the static
        /// TableName.
        /// </summary>
        public override String GetTableName()
        {
            return TableName;
        }
        /// <summary>
        /// Instance override of the DataObject member, giving the same value as the static
        /// IdColumnName.
        /// </summary>
        public override String GetIdColumnName()
        {
            return IdColumnName;
        }
        
        // data fields
        private Int32 acousticianID;
        /// <summary>
        /// After construction or Fetch, each of these text fields holds a string rather than null,
        /// because a NULL column is stored as String.Empty.
        /// </summary>
        private System.String lastname;
        private System.String firstname;
        private System.String street;
        private System.String city;
        private System.String state;
        private System.String country;
        private System.String zIP;
        private System.String phoneBusiness;
        private System.String phoneMobile;
        private System.String companyName;
        
        /// <summary>
        /// Sets every field to its default: 0 for the ID and empty for the text. Saving an object
        /// still at ID 0 makes Save look up row 0, and when none exists it takes the insert path.
        /// </summary>
        public AcousticianObjectSQL()
        {
            acousticianID = 0;
            lastname = String.Empty;
            firstname = String.Empty;
            street = String.Empty;
            city = String.Empty;
            state = String.Empty;
            country = String.Empty;
            zIP = String.Empty;
            phoneBusiness = String.Empty;
            phoneMobile = String.Empty;
            companyName = String.Empty;

            
            InitRequiredState();
        }
            
        /// <summary>
        /// Used only by Get. Chaining to this() applies the defaults first, and Fetch then
        /// overwrites them from the reader's current row.
        /// </summary>
        private AcousticianObjectSQL(SqlDataReader reader, SqlTransaction transaction)
            : this()
        {
            
            Fetch(reader, transaction);
            
        }
        
        #region Properties
        
        /// <summary>
        /// Each setter raises PropertyChanged only when the new value differs, so assigning the
        /// same value again raises nothing. Fetch, Refresh and CopyDataValues write the fields
        /// directly and raise no events. The event name string is the same one Refresh passes to
        /// IsModified, so keep the two in step if a property is renamed.
        /// </summary>
        public Int32 AcousticianID
        {
            get
            {
                return acousticianID;
            }
            set
            {                
                if (acousticianID != value)
                {
                    acousticianID = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcousticianID"));
                }
            }
        }
        
        /// <summary>
        /// The string != here compares by value, so setting "Smith" over "Smith" is a no-op.
        /// </summary>
        public System.String Lastname
        {
            get
            {
                return lastname;
            }
            set
            {                
                if (lastname != value)
                {
                    lastname = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Lastname"));
                }
            }
        }
        
        public System.String Firstname
        {
            get
            {
                return firstname;
            }
            set
            {                
                if (firstname != value)
                {
                    firstname = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Firstname"));
                }
            }
        }
        
        public System.String Street
        {
            get
            {
                return street;
            }
            set
            {                
                if (street != value)
                {
                    street = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Street"));
                }
            }
        }
        
        public System.String City
        {
            get
            {
                return city;
            }
            set
            {                
                if (city != value)
                {
                    city = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("City"));
                }
            }
        }
        
        public System.String State
        {
            get
            {
                return state;
            }
            set
            {                
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("State"));
                }
            }
        }
        
        public System.String Country
        {
            get
            {
                return country;
            }
            set
            {                
                if (country != value)
                {
                    country = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Country"));
                }
            }
        }
        
        public System.String ZIP
        {
            get
            {
                return zIP;
            }
            set
            {                
                if (zIP != value)
                {
                    zIP = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ZIP"));
                }
            }
        }
        
        public System.String PhoneBusiness
        {
            get
            {
                return phoneBusiness;
            }
            set
            {                
                if (phoneBusiness != value)
                {
                    phoneBusiness = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PhoneBusiness"));
                }
            }
        }
        
        public System.String PhoneMobile
        {
            get
            {
                return phoneMobile;
            }
            set
            {                
                if (phoneMobile != value)
                {
                    phoneMobile = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PhoneMobile"));
                }
            }
        }
        
        public System.String CompanyName
        {
            get
            {
                return companyName;
            }
            set
            {                
                if (companyName != value)
                {
                    companyName = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CompanyName"));
                }
            }
        }
        
        #endregion
        
        #region Public Methods
        
        public void InitRequiredState()
        {
        }

        /// <summary>
        /// Loads the reader's current row into this existing object, with no transaction. The
        /// caller must already have called Read, and the reader must return every column Fetch asks
        /// for by name.
        /// </summary>
        public void Fill(SqlDataReader reader)
        {
         
            Fetch(reader, null);
            
        }

        /// <summary>
        /// Copies this object's fields, including its ID, into target without raising change events
        /// or calling AcceptChanges on target.
        /// </summary>
        public void CopyDataValues(AcousticianObjectSQL target)
        {
            CopyDataValues(this, target);
        }
        #endregion
        
        #region Data Access Methods
        /// <summary>
        /// Saves through the static Save with no transaction, so Save manages its own transaction
        /// if it writes anything.
        /// </summary>
        public override void Save()
        {
            Save(this);
        }

        /// <summary>
        /// Deletes this object's row in a transaction that the static Delete opens and closes
        /// itself.
        /// </summary>
        public void Delete()
        {
            Delete(this);
        }
        
        /// <summary>
        /// Deletes inside the caller's transaction, which is left open for the caller to commit or
        /// roll back.
        /// </summary>
        public void Delete(SqlTransaction transaction)
        {
            Delete(this, transaction);
        }

        /// <summary>
        /// Partial reload: fields the base class reports as modified keep their local values.
        /// </summary>
        public void Refresh()
        {
            Refresh(false);
        }

        public void Refresh(bool full)
        {
            Refresh(full, null);
        }
        
        public void Refresh(SqlTransaction transaction)
        {
            Refresh(false, transaction);
        }

        /// <summary>
        /// Reloads by this object's ID and requires that row to exist, since GetByID returns null
        /// when it does not. When full is false, a field keeps its local value if IsModified
        /// reports it changed. For example, an edited Lastname survives while City is replaced by
        /// the stored value. When full is true, every text field is overwritten. The ID itself is
        /// never reloaded.
        /// </summary>
        public void Refresh(bool full, SqlTransaction transaction)
        {
            AcousticianObjectSQL source = GetByID(this.AcousticianID, transaction);
            
            if (!full)
            {
                if (!this.IsModified("Lastname")) lastname = source.lastname;
                if (!this.IsModified("Firstname")) firstname = source.firstname;
                if (!this.IsModified("Street")) street = source.street;
                if (!this.IsModified("City")) city = source.city;
                if (!this.IsModified("State")) state = source.state;
                if (!this.IsModified("Country")) country = source.country;
                if (!this.IsModified("ZIP")) zIP = source.zIP;
                if (!this.IsModified("PhoneBusiness")) phoneBusiness = source.phoneBusiness;
                if (!this.IsModified("PhoneMobile")) phoneMobile = source.phoneMobile;
                if (!this.IsModified("CompanyName")) companyName = source.companyName;
            }
            else
            {
                lastname = source.lastname;
                firstname = source.firstname;
                street = source.street;
                city = source.city;
                state = source.state;
                country = source.country;
                zIP = source.zIP;
                phoneBusiness = source.phoneBusiness;
                phoneMobile = source.phoneMobile;
                companyName = source.companyName;
            }
            // Runs after the copy so the reloaded values become the new unchanged baseline.
            AcceptChanges();
        }
        
        /// <summary>
        /// Reads the reader's current row column by column, by name. GetOrdinal throws if a named
        /// column is not in the result set, so any select passed to Get must return all eleven
        /// columns. The transaction argument is not read here.
        /// </summary>
        private void Fetch(SqlDataReader reader, SqlTransaction transaction)
        {
            if (!reader.IsDBNull(reader.GetOrdinal("AcousticianID")))
            {
                // Convert.ToInt32 accepts any numeric column type, but a value outside the Int32
                // range throws OverflowException.
                acousticianID = Convert.ToInt32(reader["AcousticianID"]);
            }
            else
            {
                acousticianID = 0;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("Lastname")))
            {
                lastname = Convert.ToString(reader["Lastname"]);
            }
            else
            {
                lastname = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("Firstname")))
            {
                firstname = Convert.ToString(reader["Firstname"]);
            }
            else
            {
                firstname = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("Street")))
            {
                street = Convert.ToString(reader["Street"]);
            }
            else
            {
                street = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("City")))
            {
                city = Convert.ToString(reader["City"]);
            }
            else
            {
                city = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("State")))
            {
                state = Convert.ToString(reader["State"]);
            }
            else
            {
                state = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("Country")))
            {
                country = Convert.ToString(reader["Country"]);
            }
            else
            {
                country = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("ZIP")))
            {
                zIP = Convert.ToString(reader["ZIP"]);
            }
            else
            {
                zIP = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("PhoneBusiness")))
            {
                phoneBusiness = Convert.ToString(reader["PhoneBusiness"]);
            }
            else
            {
                phoneBusiness = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("PhoneMobile")))
            {
                phoneMobile = Convert.ToString(reader["PhoneMobile"]);
            }
            else
            {
                phoneMobile = String.Empty;
            }
            
            if (!reader.IsDBNull(reader.GetOrdinal("CompanyName")))
            {
                companyName = Convert.ToString(reader["CompanyName"]);
            }
            else
            {
                companyName = String.Empty;
            }
            // Marks the freshly loaded values as unchanged, so IsModified starts clean for rows
            // that come from the database.
            AcceptChanges();            

            // Raised only after all fields and the change state are set, so handlers see the
            // complete row.
            this.OnDataObjectLoaded(EventArgs.Empty);        
        }           
             
        // this allows for copying over the data fields with a full wildcard instance check
        // this will be used so the class know how to copy from itself to itself
        public static void CopyDataValues(AcousticianObjectSQL source, AcousticianObjectSQL target)
        {
            // The ID is copied as well, so the target ends up referring to the source's row, and a
            // later Save on the target updates that row.
            target.acousticianID = source.acousticianID;
            target.lastname = source.lastname;
            target.firstname = source.firstname;
            target.street = source.street;
            target.city = source.city;
            target.state = source.state;
            target.country = source.country;
            target.zIP = source.zIP;
            target.phoneBusiness = source.phoneBusiness;
            target.phoneMobile = source.phoneMobile;
            target.companyName = source.companyName;
        }

        #endregion
        
        #region Public static Get Methods

        /// <summary>
        /// Returns every row of the table, outside any transaction.
        /// </summary>
        public static List<AcousticianObjectSQL> GetAll()
        {
            return GetAll(null);
        }

        /// <summary>
        /// The result order is whatever the server returns, because the default select has no ORDER
        /// BY.
        /// </summary>
        public static List<AcousticianObjectSQL> GetAll(SqlTransaction transaction)
        {
            return Get(defaultSelectStmt, transaction);
        }
        
        public static AcousticianObjectSQL GetByID(long id)
        {
            return GetByID(id, null);
        }

        /// <summary>
        /// Looks the row up through a parameter rather than by pasting the ID into the SQL. The key
        /// matches at most one row, so the method returns the first object when the list is not
        /// empty and null when it is.
        /// </summary>
        public static AcousticianObjectSQL GetByID(long id, SqlTransaction transaction)
        {

        	string stmt = defaultSelectStmt + "  where [AcousticianID] = @__identity";
            List<AcousticianObjectSQL> list = Get(stmt, transaction, 
            	new SqlParameter("@__identity", id)
            );
            if (list.Count > 0)
            {
             	return list[0];
            }
            return null;
        }        

        #endregion

        #region Private Static Non-Transactional SQL Methods

        /// <summary>
        /// Runs the statement and builds one object per row. An empty result gives an empty list,
        /// not null. The using block disposes the reader even if building an object throws.
        /// </summary>
        internal static List<AcousticianObjectSQL> Get(string stmt, SqlTransaction transaction, params  SqlParameter[] parameters)
        {
            List<AcousticianObjectSQL> objects = new List<AcousticianObjectSQL>();
            using (SqlDataReader reader = SqlDb.ExecuteReader(stmt, transaction, parameters))
            {
                while (reader.Read())
                {
                    objects.Add(new AcousticianObjectSQL(reader, transaction));
                }
                reader.Close();
            }

            return objects;
        }      
        
        public static void Save(AcousticianObjectSQL ob)
        {
            Save(ob, null);
        }
        /// <summary>
        /// Fires DataObjectSaving, then picks insert or update by looking for a stored row with the
        /// object's ID. The insert writes all ten text columns and reads back the new ID. The
        /// update writes only the columns whose values differ from the stored row. AcceptChanges
        /// and DataObjectSaved run on both paths, but only when no exception escapes.
        /// </summary>
        public static void Save(AcousticianObjectSQL ob, SqlTransaction transaction)
        {
            ob.OnDataObjectSaving(EventArgs.Empty);
            // isNew holds the stored row, not a flag: null means no row has this ID and the insert
            // path runs; otherwise the row serves as the baseline for the update comparison.
            AcousticianObjectSQL isNew = GetByID(ob.AcousticianID, transaction);

            string stmt = null;
            bool isTrans = false;

	
			if (isNew == null)
            {
                // Set up the Insert Database Access statement.
                stmt = "insert into acoustician ([Lastname],[Firstname],[Street],[City],[State],[Country],[ZIP],[PhoneBusiness],[PhoneMobile],[CompanyName],";
                // Strips the trailing comma so the column list closes cleanly; the values list
                // below is trimmed the same way.
                stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                stmt += ") values (@Lastname,@Firstname,@Street,@City,@State,@Country,@ZIP,@PhoneBusiness,@PhoneMobile,@CompanyName,";
                stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                stmt += ") "; 
                // scope_identity() returns the identity created by this insert in the same scope,
                // and the SQL puts it into the output parameter.
                stmt += "; select @__identity = scope_identity() ";

                isTrans = false;
                // Create a transaction if needed
                if (transaction == null)
                {
                    // Only a transaction opened here is committed, rolled back or disposed by this
                    // method; isTrans records that ownership.
                    transaction = SqlDb.BeginTransaction();
                    isTrans = true;
                }

                try
                {
                    // Set up the parameters list

                    SqlParameter identity = new SqlParameter("@__identity", SqlDbType.BigInt);
                    // Output direction lets identity.Value be read once the command has run.
                    identity.Direction = ParameterDirection.Output;

					List<SqlParameter> pList;
					pList = new List<SqlParameter>();
                    pList.Add(identity);
                    // An empty string is sent as DBNull, so a blank field is stored as NULL, which
                    // Fetch later reads back as empty.
                    pList.Add(new SqlParameter("@Lastname",ob.Lastname == string.Empty ? (object) DBNull.Value : ob.Lastname)); 
                    pList.Add(new SqlParameter("@Firstname",ob.Firstname == string.Empty ? (object) DBNull.Value : ob.Firstname)); 
                    pList.Add(new SqlParameter("@Street",ob.Street == string.Empty ? (object) DBNull.Value : ob.Street)); 
                    pList.Add(new SqlParameter("@City",ob.City == string.Empty ? (object) DBNull.Value : ob.City)); 
                    pList.Add(new SqlParameter("@State",ob.State == string.Empty ? (object) DBNull.Value : ob.State)); 
                    pList.Add(new SqlParameter("@Country",ob.Country == string.Empty ? (object) DBNull.Value : ob.Country)); 
                    pList.Add(new SqlParameter("@ZIP",ob.ZIP == string.Empty ? (object) DBNull.Value : ob.ZIP)); 
                    pList.Add(new SqlParameter("@PhoneBusiness",ob.PhoneBusiness == string.Empty ? (object) DBNull.Value : ob.PhoneBusiness)); 
                    pList.Add(new SqlParameter("@PhoneMobile",ob.PhoneMobile == string.Empty ? (object) DBNull.Value : ob.PhoneMobile)); 
                    pList.Add(new SqlParameter("@CompanyName",ob.CompanyName == string.Empty ? (object) DBNull.Value : ob.CompanyName)); 

                    
                    // Execute Insert and get Identity returned
                    SqlDb.ExecuteCommand(stmt, transaction, pList.ToArray());
                    // The value goes through the property setter, so the new ID raises
                    // PropertyChanged. Convert.ToInt32 throws OverflowException if the BigInt
                    // identity exceeds the Int32 range.
                    ob.AcousticianID = Convert.ToInt32(identity.Value);
                    
                    if (isTrans)
                    {
                        SqlDb.CommitTransaction(transaction);
                    }

                }
                catch (Exception x)
                {
                    // Rolls back only a transaction this method owns, then rethrows with the
                    // original stack. A caller's transaction is left for the caller to roll back.
                    if (isTrans)
                    {
                        SqlDb.RollbackTransaction(transaction);
                    }

                    throw;
                }
                finally
                {
                    // Disposes only the transaction opened here; a caller's transaction stays open
                    // for further work.
                    if (isTrans)
                    {
                        transaction.Dispose();
                    }
                }
			}
            else
            {            
                // Builds the SET list from the columns whose values differ from the stored row. It
                // does not ask IsModified, so a field edited and then set back to its stored value
                // is not written.
                List<SqlParameter> pList;
                pList = new List<SqlParameter>();
    
                // Set up the Update Database Access statement.
                stmt = "update acoustician set ";
                
                // Because a stored NULL reads back as empty, changing such a field to "" counts as
                // no difference and is skipped.
                if (isNew.Lastname != ob.Lastname)
                {
                    stmt += "[Lastname] = @Lastname, "; 
                    pList.Add(new SqlParameter("@Lastname",ob.Lastname == string.Empty ? (object) DBNull.Value : ob.Lastname)); 
                }
                if (isNew.Firstname != ob.Firstname)
                {
                    stmt += "[Firstname] = @Firstname, "; 
                    pList.Add(new SqlParameter("@Firstname",ob.Firstname == string.Empty ? (object) DBNull.Value : ob.Firstname)); 
                }
                if (isNew.Street != ob.Street)
                {
                    stmt += "[Street] = @Street, "; 
                    pList.Add(new SqlParameter("@Street",ob.Street == string.Empty ? (object) DBNull.Value : ob.Street)); 
                }
                if (isNew.City != ob.City)
                {
                    stmt += "[City] = @City, "; 
                    pList.Add(new SqlParameter("@City",ob.City == string.Empty ? (object) DBNull.Value : ob.City)); 
                }
                if (isNew.State != ob.State)
                {
                    stmt += "[State] = @State, "; 
                    pList.Add(new SqlParameter("@State",ob.State == string.Empty ? (object) DBNull.Value : ob.State)); 
                }
                if (isNew.Country != ob.Country)
                {
                    stmt += "[Country] = @Country, "; 
                    pList.Add(new SqlParameter("@Country",ob.Country == string.Empty ? (object) DBNull.Value : ob.Country)); 
                }
                if (isNew.ZIP != ob.ZIP)
                {
                    stmt += "[ZIP] = @ZIP, "; 
                    pList.Add(new SqlParameter("@ZIP",ob.ZIP == string.Empty ? (object) DBNull.Value : ob.ZIP)); 
                }
                if (isNew.PhoneBusiness != ob.PhoneBusiness)
                {
                    stmt += "[PhoneBusiness] = @PhoneBusiness, "; 
                    pList.Add(new SqlParameter("@PhoneBusiness",ob.PhoneBusiness == string.Empty ? (object) DBNull.Value : ob.PhoneBusiness)); 
                }
                if (isNew.PhoneMobile != ob.PhoneMobile)
                {
                    stmt += "[PhoneMobile] = @PhoneMobile, "; 
                    pList.Add(new SqlParameter("@PhoneMobile",ob.PhoneMobile == string.Empty ? (object) DBNull.Value : ob.PhoneMobile)); 
                }
                if (isNew.CompanyName != ob.CompanyName)
                {
                    stmt += "[CompanyName] = @CompanyName, "; 
                    pList.Add(new SqlParameter("@CompanyName",ob.CompanyName == string.Empty ? (object) DBNull.Value : ob.CompanyName)); 
                }

                bool doSave = false;
                bool cancelThis = false;
                
                // doSave and cancelThis are both false here, so the update runs exactly when at
                // least one column differs. When nothing differs, no transaction is opened and no
                // SQL runs.
                if (pList.Count > 0 || doSave)
                {
                    // Removes the trailing ", " left by the last SET clause. For example, if only
                    // City differs, the result is "update acoustician set [City] = @City where
                    // [AcousticianID] = @__identity".
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    // Added after the SET parameters; the key value comes from the object, not
                    // from the stored row.
                    pList.Add(new SqlParameter("@__identity", ob.AcousticianID));
                    stmt += " where [AcousticianID] = @__identity";
                    
                    isTrans = false;
                    // Create a transaction if needed
                    if (transaction == null)
                    {
                        transaction = SqlDb.BeginTransaction();
                        isTrans = true;
                    }

                    try
                    {
                        if (!cancelThis)
                        {

                            SqlDb.ExecuteCommand(stmt, transaction, pList.ToArray());
                        }
                        if (isTrans)
                        {
                            SqlDb.CommitTransaction(transaction);
                        }
                    }
                    catch (Exception x)
                    {
                        if (isTrans)
                        {
                            SqlDb.RollbackTransaction(transaction);
                        }

                        throw;
                    }
                    finally
                    {
                        if (isTrans)
                        {
                            transaction.Dispose();
                        }
                    }               
                }
            }
            
            // Runs on both paths, even when the update had nothing to write, so the object is
            // treated as unchanged after every Save that does not throw.
            ob.AcceptChanges();
            // Raised last, after any transaction this method opened has been committed and
            // disposed.
            ob.OnDataObjectSaved(EventArgs.Empty);
        }     
        
        /// <summary>
        /// Deletes by key with no transaction. The row is loaded first so the delete events have an
        /// object to fire on.
        /// </summary>
        public static void Delete(long objectID)
        {
            Delete(objectID, null);
        }

        public static void Delete(long objectID, SqlTransaction transaction)
        {
            // An ID with no row gives null here, and there is nothing to delete.
            AcousticianObjectSQL ob = GetByID(objectID, transaction);
            if (ob != null)
                Delete(ob, transaction);
        }

        public static void Delete(AcousticianObjectSQL ob)
        {
            Delete(ob, null);
        }

        /// <summary>
        /// DataObjectDeleting fires before any transaction is opened. If the command fails, the
        /// exception is rethrown after the rollback, and DataObjectDeleted is not raised.
        /// </summary>
        public static void Delete(AcousticianObjectSQL ob, SqlTransaction transaction)
        {
            ob.OnDataObjectDeleting(EventArgs.Empty);
            bool isTrans = false;
            // Create a transaction if needed
            if (transaction == null)
            {
                transaction = SqlDb.BeginTransaction();
                isTrans = true;
            }

            try
            {
                // "delete acoustician" without FROM is valid T-SQL. Matching on the key removes at
                // most one row, and it removes none if the ID is not found.
                string stmt = "delete acoustician where [AcousticianID] = @__identity";

                SqlDb.ExecuteCommand(stmt, transaction, new SqlParameter("@__identity", ob.AcousticianID));
                if (isTrans)
                {
                    SqlDb.CommitTransaction(transaction);
                }
                
            }
            catch (Exception x)
            {
                if (isTrans)
                {
                    SqlDb.RollbackTransaction(transaction);
                }

                throw;
            }
            finally
            {
                if (isTrans)
                {
                    transaction.Dispose();
                }
            }
            // Reached only after the delete succeeded and any transaction owned here was committed
            // and disposed.
            ob.OnDataObjectDeleted(EventArgs.Empty);
        }        
        
        
        #endregion

        /// <summary>
        /// Returns the id and names of all acousticians
        /// </summary>
        public static System.Data.DataTable GetAcousticiansDataTable()
        {
            System.Data.DataTable dt;
            // Runs outside any transaction and returns only the first table of the result set.
            // With no ORDER BY, row order is left to the server.
            dt = SqlDb.ExecuteDataSet("select AcousticianID, Lastname, Firstname from acoustician").Tables[0];
            return dt;
        }

    }//Class
}//Namespace
