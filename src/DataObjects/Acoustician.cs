using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections.Generic;
using LorvoNia.Helpers;
using LorvoNia.DataAccess;


namespace LorvoNia.DataObjects
{
    public class Acoustician : DataObject
    {


        #region Private Variables


        // PrimaryKey

        private int acousticianID;

        // Data Columns

        private string lastname;
        private string firstname;
        private string street;
        private string city;
        private string state;
        private string country;
        private string zIP;
        private string phoneBusiness;
        private string phoneMobile;
        private string companyName;

        // Default Select Statement

        private static string defaultSelectStmt = "select * from acoustician";

        #endregion


        #region Constructors


        /// <summary>
        /// A new object starts with ID 0 and empty strings instead of null. These are the same
        /// values Fetch gives NULL columns.
        /// </summary>
        public Acoustician()
        {

            //Default Constructor - Init Required Fields

            this.acousticianID = 0;
            this.lastname = string.Empty;
            this.firstname = string.Empty;
            this.street = string.Empty;
            this.city = string.Empty;
            this.state = string.Empty;
            this.country = string.Empty;
            this.zIP = string.Empty;
            this.phoneBusiness = string.Empty;
            this.phoneMobile = string.Empty;
            this.companyName = string.Empty;

            InitRequiredState();

        }


        /// <summary>
        /// Private, so rows become objects only through Get. : this() sets the defaults first.
        /// </summary>
        private Acoustician(DbDataReader reader, DbTransaction transaction)
            : this()
        {

            Fetch(reader, transaction);

        }


        #endregion


        #region PublicProperties



        /// <summary>
        /// Static, so callers can use these names without an instance. The GetTableName and
        /// GetIdColumnName overrides return the same values.
        /// </summary>
        public static string TableName
        {
            get { return "acoustician"; }
        }
        public static string IdColumnName
        {
            get { return "AcousticianID"; }
        }


        /// <summary>
        /// Every setter raises PropertyChanged only when the value actually changes, compared by
        /// string or int equality.
        /// </summary>
        public int AcousticianID
        {
            get { return acousticianID; }
            set
            {
                if (this.acousticianID != value)
                {
                    this.acousticianID = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcousticianID"));
                }
            }
        }

        public string Lastname
        {
            get { return lastname; }
            set
            {
                if (this.lastname != value)
                {
                    this.lastname = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Lastname"));
                }
            }
        }

        public string Firstname
        {
            get { return firstname; }
            set
            {
                if (this.firstname != value)
                {
                    this.firstname = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Firstname"));
                }
            }
        }

        public string Street
        {
            get { return street; }
            set
            {
                if (this.street != value)
                {
                    this.street = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Street"));
                }
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                if (this.city != value)
                {
                    this.city = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("City"));
                }
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("State"));
                }
            }
        }

        public string Country
        {
            get { return country; }
            set
            {
                if (this.country != value)
                {
                    this.country = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Country"));
                }
            }
        }

        public string ZIP
        {
            get { return zIP; }
            set
            {
                if (this.zIP != value)
                {
                    this.zIP = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ZIP"));
                }
            }
        }

        public string PhoneBusiness
        {
            get { return phoneBusiness; }
            set
            {
                if (this.phoneBusiness != value)
                {
                    this.phoneBusiness = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PhoneBusiness"));
                }
            }
        }

        public string PhoneMobile
        {
            get { return phoneMobile; }
            set
            {
                if (this.phoneMobile != value)
                {
                    this.phoneMobile = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PhoneMobile"));
                }
            }
        }

        public string CompanyName
        {
            get { return companyName; }
            set
            {
                if (this.companyName != value)
                {
                    this.companyName = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CompanyName"));
                }
            }
        }


        public override string GetTableName()
        {
            return TableName;
        }


        public override string GetIdColumnName()
        {
            return IdColumnName;
        }


        #endregion


        #region Public Methods

        public void InitRequiredState()
        {

        }

        public void Fill(DbDataReader reader)
        {

            Fetch(reader, null);

        }


        public void CopyDataValues(Acoustician target)
        {

            // Copy Data Values

            CopyDataValues(this, target);
        }

        #region Save/Delete

        public override void Save()
        {

            // Save Entity

            Save(this);

        }


        public void Delete()
        {

            // Delete Entity

            Delete(this);

        }

        public void Delete(DbTransaction transaction)
        {

            // Delete Entity

            Delete(this, transaction);
        }

        #endregion


        #region Refresh

        public void Refresh()
        {

            Refresh(false);
        }


        public void Refresh(bool full)
        {

            Refresh(full, null);

        }

        public void Refresh(DbTransaction transaction)
        {

            Refresh(false, transaction);
        }




        public void Refresh(bool full, DbTransaction transaction)
        {


            // The row is reread by the current ID inside the given transaction, so uncommitted
            // changes made in that transaction are visible.
            Acoustician tmp = GetByID(this.AcousticianID, transaction);

            // Refresh values...

            if (full == false)
            {

                // A partial refresh keeps fields changed locally and overwrites only those not
                // marked modified. Backing fields are assigned directly, so no PropertyChanged is
                // raised for refreshed values. The ID itself is never refreshed.
                if (!(this.IsModified("Lastname")))
                    this.lastname = tmp.lastname;

                if (!(this.IsModified("Firstname")))
                    this.firstname = tmp.firstname;

                if (!(this.IsModified("Street")))
                    this.street = tmp.street;

                if (!(this.IsModified("City")))
                    this.city = tmp.city;

                if (!(this.IsModified("State")))
                    this.state = tmp.state;

                if (!(this.IsModified("Country")))
                    this.country = tmp.country;

                if (!(this.IsModified("ZIP")))
                    this.zIP = tmp.zIP;

                if (!(this.IsModified("PhoneBusiness")))
                    this.phoneBusiness = tmp.phoneBusiness;

                if (!(this.IsModified("PhoneMobile")))
                    this.phoneMobile = tmp.phoneMobile;

                if (!(this.IsModified("CompanyName")))
                    this.companyName = tmp.companyName;
            }

            else
            {

                this.lastname = tmp.lastname;
                this.firstname = tmp.firstname;
                this.street = tmp.street;
                this.city = tmp.city;
                this.state = tmp.state;
                this.country = tmp.country;
                this.zIP = tmp.zIP;
                this.phoneBusiness = tmp.phoneBusiness;
                this.phoneMobile = tmp.phoneMobile;
                this.companyName = tmp.companyName;
            }

            // AcceptChanges runs after both paths, including for fields kept in a partial refresh.
            AcceptChanges();

        }

        #endregion

        #endregion


        #region Private Methods
        /// <summary>
        /// Fills the object from the reader's current row. A NULL becomes 0 for the key and an
        /// empty string for text. GetOrdinal throws IndexOutOfRangeException for an absent column,
        /// so every statement passed to Get must return all of these columns.
        /// </summary>
        private void Fetch(DbDataReader reader, DbTransaction transaction)
        {


            // Fill data object from dr


            if (!(reader.IsDBNull(reader.GetOrdinal("AcousticianID"))))
                this.acousticianID = Convert.ToInt32(reader["AcousticianID"]);
            else
                this.acousticianID = 0;

            if (!(reader.IsDBNull(reader.GetOrdinal("Lastname"))))
                this.lastname = Convert.ToString(reader["Lastname"]);
            else
                this.lastname = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("Firstname"))))
                this.firstname = Convert.ToString(reader["Firstname"]);
            else
                this.firstname = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("Street"))))
                this.street = Convert.ToString(reader["Street"]);
            else
                this.street = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("City"))))
                this.city = Convert.ToString(reader["City"]);
            else
                this.city = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("State"))))
                this.state = Convert.ToString(reader["State"]);
            else
                this.state = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("Country"))))
                this.country = Convert.ToString(reader["Country"]);
            else
                this.country = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("ZIP"))))
                this.zIP = Convert.ToString(reader["ZIP"]);
            else
                this.zIP = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("PhoneBusiness"))))
                this.phoneBusiness = Convert.ToString(reader["PhoneBusiness"]);
            else
                this.phoneBusiness = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("PhoneMobile"))))
                this.phoneMobile = Convert.ToString(reader["PhoneMobile"]);
            else
                this.phoneMobile = string.Empty;

            if (!(reader.IsDBNull(reader.GetOrdinal("CompanyName"))))
                this.companyName = Convert.ToString(reader["CompanyName"]);
            else
                this.companyName = string.Empty;


            // AcceptChanges and the Loaded event come after every field is set, so handlers see a
            // fully populated object.
            AcceptChanges();

            // Raise Loaded Event
            OnDataObjectLoaded(System.EventArgs.Empty);

        }


        /// <summary>
        /// Copies backing fields directly, including the ID, so the target raises no
        /// PropertyChanged events and its modified state is left untouched.
        /// </summary>
        public static void CopyDataValues(Acoustician source, Acoustician target)
        {


            // Copy data values from source to target...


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


        #region Static Methods


        public static List<Acoustician> GetAll()
        {

            return GetAll(null);
        }

        public static List<Acoustician> GetAll(DbTransaction transaction)
        {

            return Get(defaultSelectStmt, transaction);
        }


        public static Acoustician GetByID(long id)
        {

            return GetByID(id, null);

        }

        /// <summary>
        /// Returns the first matching row, or null when none matches. The key is always bound as a
        /// parameter and never concatenated into the statement.
        /// </summary>
        public static Acoustician GetByID(long id, DbTransaction transaction)
        {

            //Init Objects

            List<Acoustician> tmp = null;

            //Get record from database

            if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
            {
                // SQL Server takes named @ parameters. The ODBC branch below binds by position.
                tmp = Get(defaultSelectStmt + "  where [AcousticianID] = @__identity", transaction, new SqlParameter("@__identity", id));
            }
            else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
            {
                tmp = Get(defaultSelectStmt + "  where AcousticianID = ?", transaction, new OdbcParameter("?", id));
            }



            // Return object

            if (tmp.Count > 0)
                return tmp[0];

            else
                return null;
        }

        /// <summary>
        /// Builds one object per row of stmt. The using block disposes the reader even when
        /// building an object throws.
        /// </summary>
        internal static List<Acoustician> Get(string stmt, DbTransaction transaction, params DbParameter[] parameters)
        {

            // intialize result

            List<Acoustician> result = new List<Acoustician>();

            // get data!

            using (DbDataReader reader = MultiDb.ExecuteReader(stmt, transaction, parameters))
            {

                // process results

                while (reader.Read())
                    result.Add(new Acoustician(reader, transaction));

                // close reader

                reader.Close();
            }

            // return objects;

            return result;

        }

        public static void Save(Acoustician ob)
        {

            Save(ob, null);

        }

        /// <summary>
        /// Saving is raised before the existence check, and Saved only after the statement
        /// succeeds. An exception skips both AcceptChanges and Saved.
        /// </summary>
        public static void Save(Acoustician ob, DbTransaction transaction)
        {

            // Raise OnSave

            ob.OnDataObjectSaving(System.EventArgs.Empty);

            // test current db record for update or new...


            var original_copy = Acoustician.GetByID(ob.AcousticianID, transaction);


            // init update statement

            string stmt = string.Empty;

            if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
            {
                if ((original_copy == null))
                {

                    // Perform Insert

                    stmt = "insert into acoustician (" + "[Lastname]" + ",[Firstname]" + ",[Street]" + ",[City]" + ",[State]" + ",[Country]" + ",[ZIP]" + ",[PhoneBusiness]" + ",[PhoneMobile]" + ",[CompanyName]" + ",";
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' }) + ") values (" + "@Lastname" + ",@Firstname" + ",@Street" + ",@City" + ",@State" + ",@Country" + ",@ZIP" + ",@PhoneBusiness" + ",@PhoneMobile" + ",@CompanyName" + ",";
                    // Each list ends with a comma that TrimEnd strips before the closing
                    // parenthesis, so columns can be added with a leading comma and no special
                    // case for the last one. scope_identity() fills the @__identity output
                    // parameter in the same batch with the key generated in this scope.
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' }) + ") ";
                    // add auto select...

                    stmt += "; " + "select " + "@__identity" + " = scope_identity() ";

                    bool localTransaction = false;

                    // A transaction is opened only when the caller passed none. localTransaction
                    // records ownership, so only a transaction opened here is committed, rolled
                    // back and disposed here. A caller's transaction is left for the caller to
                    // finish.
                    if ((transaction == null))
                    {

                        transaction = SqlDb.BeginTransaction();

                        localTransaction = true;
                    }
                    try
                    {

                        // params

                        DbParameter identityParam = new SqlParameter("@__identity", SqlDbType.BigInt);

                        // The output direction lets the new key come back through this parameter.
                        // It is declared BigInt but read with Convert.ToInt32, which throws
                        // OverflowException for keys beyond the int range.
                        identityParam.Direction = ParameterDirection.Output;

                        // On SQL Server an empty string is sent as DBNull. This matches Fetch,
                        // which reads NULL back as an empty string. The DBIsam branch sends the
                        // string unchanged.
                        List<DbParameter> pams = new List<DbParameter>() {
						identityParam,
						new SqlParameter("@Lastname", ob.Lastname ==  string.Empty ? (object)DBNull.Value : ob.Lastname ),
						new SqlParameter("@Firstname", ob.Firstname ==  string.Empty ? (object)DBNull.Value : ob.Firstname ),
						new SqlParameter("@Street", ob.Street ==  string.Empty ? (object)DBNull.Value : ob.Street ),
						new SqlParameter("@City", ob.City ==  string.Empty ? (object)DBNull.Value : ob.City ),
						new SqlParameter("@State", ob.State ==  string.Empty ? (object)DBNull.Value : ob.State ),
						new SqlParameter("@Country", ob.Country ==  string.Empty ? (object)DBNull.Value : ob.Country ),
						new SqlParameter("@ZIP", ob.ZIP ==  string.Empty ? (object)DBNull.Value : ob.ZIP ),
						new SqlParameter("@PhoneBusiness", ob.PhoneBusiness ==  string.Empty ? (object)DBNull.Value : ob.PhoneBusiness ),
						new SqlParameter("@PhoneMobile", ob.PhoneMobile ==  string.Empty ? (object)DBNull.Value : ob.PhoneMobile ),
						new SqlParameter("@CompanyName", ob.CompanyName ==  string.Empty ? (object)DBNull.Value : ob.CompanyName )};

                        // execute

                        MultiDb.ExecuteCommand(stmt, transaction, pams.ToArray());

                        // Update Identity

                        ob.AcousticianID = Convert.ToInt32(identityParam.Value);


                        // The new key is assigned through the setter, which raises PropertyChanged
                        // for AcousticianID, before the local transaction is committed.
                        if (localTransaction == true)
                            MultiDb.CommitTransaction(transaction);
                    }
                    catch (Exception ex)
                    {

                        if (localTransaction == true)
                            MultiDb.RollbackTransaction(transaction);
                        // A bare throw rethrows the original exception with its stack trace once
                        // the rollback is done.
                        throw;

                    }
                    finally
                    {

                        if (localTransaction == true)
                            transaction.Dispose();
                    }

                }

                else
                {

                    // Perform Update

                    List<DbParameter> pams = new List<DbParameter>();


                    // build stmt...

                    stmt = "update acoustician set ";

                    // Only columns whose value differs from the stored row go into the set list.
                    // An unchanged object leaves pams empty, and no statement is sent. The !=
                    // comparison is ordinal, so a change of case alone counts as a change.
                    if (original_copy.Lastname != ob.Lastname)
                    {
                        stmt += "[Lastname]" + " = " + "@Lastname" + ", ";
                        pams.Add(new SqlParameter("@Lastname", ob.Lastname == string.Empty ? (object)DBNull.Value : ob.Lastname));
                    }

                    if (original_copy.Firstname != ob.Firstname)
                    {
                        stmt += "[Firstname]" + " = " + "@Firstname" + ", ";
                        pams.Add(new SqlParameter("@Firstname", ob.Firstname == string.Empty ? (object)DBNull.Value : ob.Firstname));
                    }

                    if (original_copy.Street != ob.Street)
                    {
                        stmt += "[Street]" + " = " + "@Street" + ", ";
                        pams.Add(new SqlParameter("@Street", ob.Street == string.Empty ? (object)DBNull.Value : ob.Street));
                    }

                    if (original_copy.City != ob.City)
                    {
                        stmt += "[City]" + " = " + "@City" + ", ";
                        pams.Add(new SqlParameter("@City", ob.City == string.Empty ? (object)DBNull.Value : ob.City));
                    }

                    if (original_copy.State != ob.State)
                    {
                        stmt += "[State]" + " = " + "@State" + ", ";
                        pams.Add(new SqlParameter("@State", ob.State == string.Empty ? (object)DBNull.Value : ob.State));
                    }

                    if (original_copy.Country != ob.Country)
                    {
                        stmt += "[Country]" + " = " + "@Country" + ", ";
                        pams.Add(new SqlParameter("@Country", ob.Country == string.Empty ? (object)DBNull.Value : ob.Country));
                    }

                    if (original_copy.ZIP != ob.ZIP)
                    {
                        stmt += "[ZIP]" + " = " + "@ZIP" + ", ";
                        pams.Add(new SqlParameter("@ZIP", ob.ZIP == string.Empty ? (object)DBNull.Value : ob.ZIP));
                    }

                    if (original_copy.PhoneBusiness != ob.PhoneBusiness)
                    {
                        stmt += "[PhoneBusiness]" + " = " + "@PhoneBusiness" + ", ";
                        pams.Add(new SqlParameter("@PhoneBusiness", ob.PhoneBusiness == string.Empty ? (object)DBNull.Value : ob.PhoneBusiness));
                    }

                    if (original_copy.PhoneMobile != ob.PhoneMobile)
                    {
                        stmt += "[PhoneMobile]" + " = " + "@PhoneMobile" + ", ";
                        pams.Add(new SqlParameter("@PhoneMobile", ob.PhoneMobile == string.Empty ? (object)DBNull.Value : ob.PhoneMobile));
                    }

                    if (original_copy.CompanyName != ob.CompanyName)
                    {
                        stmt += "[CompanyName]" + " = " + "@CompanyName" + ", ";
                        pams.Add(new SqlParameter("@CompanyName", ob.CompanyName == string.Empty ? (object)DBNull.Value : ob.CompanyName));
                    }


                    // With these values the statement runs only when at least one column differs.
                    // An update with an empty set list would not be valid SQL.
                    bool commitUpdate = false;
                    bool performUpdate = true;

                    // Check for commit and update

                    if ((pams.Count > 0) || commitUpdate)
                    {

                        // clear final comma 

                        stmt = stmt.TrimEnd(new char[] { ',', ' ' });


                        // Where...

                        pams.Add(new SqlParameter("@__identity", ob.AcousticianID));
                        stmt += " where [AcousticianID]" + " = " + "@__identity";


                        bool localTransaction = false;

                        if ((transaction == null))
                        {

                            transaction = SqlDb.BeginTransaction();

                            localTransaction = true;
                        }

                        try
                        {

                            if (performUpdate)
                                MultiDb.ExecuteCommand(stmt, transaction, pams.ToArray());

                            if (localTransaction == true)
                                MultiDb.CommitTransaction(transaction);
                        }
                        catch (Exception ex)
                        {

                            if (localTransaction == true)
                                MultiDb.RollbackTransaction(transaction);
                            throw;

                        }
                        finally
                        {

                            if (localTransaction == true)
                                transaction.Dispose();
                        }



                    }

                }
            }
            else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
            {

                // Do DBisam...

                if ((original_copy == null))
                {

                    // Perform Insert

                    stmt = "insert into Acoustician (" + "Lastname" + ",Firstname" + ",Street" + ",ZIP" + ",City" + ",State" + ",Country" + ",PhoneBusiness" + ",PhoneMobile" + ",CompanyName" + ",";
                    // DBIsam parameters are positional "?" markers, so the OdbcParameter list
                    // below must follow this column order exactly, with ZIP before City.
                    // Reordering one without the other writes values into the wrong columns.
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' }) + ") values (" + "?" + ",?" + ",?" + ",?" + ",?" + ",?" + ",?" + ",?" + ",?" + ",?" + ",";
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' }) + ") ";

                    // Insert via ODBC, in a transaction opened here when the caller passed none, so
                    // the insert and the select of its key run together

                    bool localTransaction = false;

                    if ((transaction == null))
                    {

                        transaction = MultiDb.BeginTransaction();

                        localTransaction = true;
                    }
                    try
                    {

                        // params

                        List<DbParameter> pams = new List<DbParameter>() {
							new OdbcParameter("?", ob.Lastname),
							new OdbcParameter("?", ob.Firstname),
							new OdbcParameter("?", ob.Street),
							new OdbcParameter("?", ob.ZIP),
							new OdbcParameter("?", ob.City),
							new OdbcParameter("?", ob.State),
							new OdbcParameter("?", ob.Country),
							new OdbcParameter("?", ob.PhoneBusiness),
							new OdbcParameter("?", ob.PhoneMobile),
							new OdbcParameter("?", ob.CompanyName)};

                        // execute

                        MultiDb.ExecuteCommand(stmt, transaction, pams.ToArray());

                        // Update Identity

                        ob.AcousticianID = Convert.ToInt32(MultiDb.ExecuteScalar("select max(AcousticianID) from Acoustician", transaction));


                        if (localTransaction == true)
                            MultiDb.CommitTransaction(transaction);
                    }
                    catch
                    {

                        if (localTransaction == true)
                            MultiDb.RollbackTransaction(transaction);
                        throw;
                    }
                    finally
                    {

                        if (localTransaction == true)
                            transaction.Dispose();
                    }

                }

                else
                {

                    // Perform Update

                    List<DbParameter> pams = new List<DbParameter>();


                    // build stmt...

                    stmt = "update Acoustician set ";

                    // Each column's "?" and its parameter are appended together, which keeps
                    // positions aligned however many columns changed. The key parameter goes last
                    // to match the trailing where clause.
                    if (original_copy.Lastname != ob.Lastname)
                    {
                        stmt += "Lastname" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.Lastname));
                    }

                    if (original_copy.Firstname != ob.Firstname)
                    {
                        stmt += "Firstname" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.Firstname));
                    }

                    if (original_copy.Street != ob.Street)
                    {
                        stmt += "Street" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.Street));
                    }

                    if (original_copy.ZIP != ob.ZIP)
                    {
                        stmt += "Zip" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.ZIP));
                    }

                    if (original_copy.City != ob.City)
                    {
                        stmt += "City" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.City));
                    }

                    if (original_copy.State != ob.State)
                    {
                        stmt += "State" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.State));
                    }

                    if (original_copy.Country != ob.Country)
                    {
                        stmt += "Country" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.Country));
                    }

                    if (original_copy.PhoneBusiness != ob.PhoneBusiness)
                    {
                        stmt += "PhoneBusiness" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.PhoneBusiness));
                    }

                    if (original_copy.PhoneMobile != ob.PhoneMobile)
                    {
                        stmt += "PhoneMobile" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.PhoneMobile));
                    }

                    if (original_copy.CompanyName != ob.CompanyName)
                    {
                        stmt += "CompanyName" + " = " + "?" + ", ";
                        pams.Add(new OdbcParameter("?", ob.CompanyName));
                    }


                    bool commitUpdate = false;
                    bool performUpdate = true;

                    // Check for commit and update

                    if ((pams.Count > 0) || commitUpdate)
                    {

                        // clear final comma 

                        stmt = stmt.TrimEnd(new char[] { ',', ' ' });


                        // Where...

                        pams.Add(new OdbcParameter("?", ob.AcousticianID));
                        // The key parameter was added after all set parameters, so it binds to
                        // this last marker.
                        stmt += " where AcousticianID = ?";

                        //Update via ODBC

                        try
                        {

                            if (performUpdate)
                                MultiDb.ExecuteCommand(stmt, transaction, pams.ToArray());

                        }
                        catch
                        {
                            throw;
                        }


                    }

                }
            }
            ob.AcceptChanges();
            // Raise Event
            ob.OnDataObjectSaved(System.EventArgs.Empty);
        }

        public static void Delete(long objectID)
        {
            Delete(objectID, null);

        }

        /// <summary>
        /// Deleting by ID loads the row first. A missing ID does nothing and raises no events.
        /// </summary>
        public static void Delete(long objectID, DbTransaction transaction)
        {

            Acoustician ob = Acoustician.GetByID(objectID, transaction);
            if (ob != null)
                Delete(ob, transaction);

        }

        public static void Delete(Acoustician ob)
        {

            Delete(ob, null);

        }

        /// <summary>
        /// Deleting is raised before the statement, and Deleted only after the delete and any local
        /// commit have succeeded. An exception skips Deleted.
        /// </summary>
        public static void Delete(Acoustician ob, DbTransaction transaction)
        {

            // Raise event

            ob.OnDataObjectDeleting(System.EventArgs.Empty);


            bool localTransaction = false;

            if ((transaction == null))
            {

                transaction = MultiDb.BeginTransaction();

                localTransaction = true;
            }



            try
            {


                string stmt = string.Empty;
                DbParameter pam = null;


                if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer)
                {

                    // delete without from is valid Transact-SQL.
                    stmt = "delete acoustician where [AcousticianID]" + " = " + "@__identity";
                    pam = new SqlParameter("@__identity", ob.AcousticianID);
                }
                else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam)
                {
                    stmt = "delete from Acoustician where AcousticianID = ?";
                    pam = new OdbcParameter("?", ob.AcousticianID);
                }

                MultiDb.ExecuteCommand(stmt, transaction, pam);

                if (localTransaction == true)
                    MultiDb.CommitTransaction(transaction);
            }
            catch
            {
                if (localTransaction == true)
                    MultiDb.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                if (localTransaction == true)
                    transaction.Dispose();
            }

            // Raise event

            ob.OnDataObjectDeleted(System.EventArgs.Empty);

        }

        public static DataTable GetAcousticiansDataTable()
        {

            // Returns only key and name columns for lists. This statement cannot go through Get,
            // because Fetch reads every column.
            string stmt = "select AcousticianID, Lastname, Firstname from acoustician";

            // The statement yields a single result set, which is table 0.
            return MultiDb.ExecuteDataSet(stmt).Tables[0];

        }


        #endregion
    }


}
