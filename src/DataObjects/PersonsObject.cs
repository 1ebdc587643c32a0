/*
 * Maps rows of the Customers table to PersonsObject instances and writes them back over ODBC
 * through MyDBISAMDb. Reads go through Get, which builds one object per reader row via the private
 * constructor and Fetch; GetAll and GetByID build on Get. Save looks up the stored row by
 * CustomerID. If no row is found it inserts and reads the new id back in one transaction;
 * otherwise it updates only the columns that differ from the stored row and always stamps Changed.
 * Property setters raise PropertyChanged, while Fetch, Refresh and CopyDataValues write the
 * backing fields directly. The DataTable methods return display projections with German column
 * aliases, one of them filtered through the Sessions table by serial number.
 */
namespace LorvoNia.DataObjects
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Odbc;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using LorvoNia.DataAccess;
    using LorvoNia.Helpers;

    #endregion

    /// <summary>
    /// The class represents the Customers table.
    /// </summary>
    public class PersonsObject : DataObject
    {
        #region Member Variables

        /// <summary>
        /// Holds the row id: 0 on a new object and when the column is null. Save looks this id up
        /// to choose between insert and update, and the insert path overwrites it with the id read
        /// back from the database.
        /// </summary>
        int customerID;
        string lastname;
        string firstname;
        /// <summary>
        /// Stored as a plain integer. It is 0 both by default and when the column is null, so the
        /// two cases look the same after loading.
        /// </summary>
        int sex;
        string adress1;
        string adress2;
        string zip;
        string city;
        string state;
        string country;
        string phone_Home;
        string phone_Work;
        string notes;
        /// <summary>
        /// A new object starts with new DateTime(), the first of January of year 1, while Fetch
        /// substitutes DateTime.Today for a null column, so a fresh object and a loaded empty row
        /// hold different values.
        /// </summary>
        DateTime birthDate;
        string health_insurance;
        /// <summary>
        /// Set to the current time at construction and written by the insert; the update statement
        /// has no clause for this column, so an update never changes it.
        /// </summary>
        DateTime first_Created;
        /// <summary>
        /// Set to the current time at construction; on an update Save ignores this value, writes
        /// the current time instead, then copies that time back here.
        /// </summary>
        DateTime changed;
        string email;
        string healthInsuranceCompany;
        string customerNumber;

        #endregion

        #region Constructors

        /// <summary>
        /// Gives every string field the empty string rather than null, so a fresh object carries no
        /// null strings into the != comparisons in Save or into its parameters.
        /// </summary>
        public PersonsObject()
        {
            customerID = 0;
            lastname = string.Empty;
            firstname = string.Empty;
            sex = 0;
            adress1 = string.Empty;
            adress2 = string.Empty;
            zip = string.Empty;
            city = string.Empty;
            state = string.Empty;
            country = string.Empty;
            phone_Home = string.Empty;
            phone_Work = string.Empty;
            notes = string.Empty;
            birthDate = new DateTime();
            health_insurance = string.Empty;
            first_Created = DateTime.Now;
            changed = DateTime.Now;
            email = string.Empty;
            healthInsuranceCompany = string.Empty;
            customerNumber = string.Empty;

            // Runs after all defaults are assigned, so any value it sets is not overwritten by
            // them; its body is empty.
            this.InitRequiredState();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so defaults and InitRequiredState are
        /// applied before Fetch overwrites every field from the current reader row; Get creates one
        /// instance per row through it.
        /// </summary>
        private PersonsObject(OdbcDataReader reader) : this()
        {
            this.Fetch(reader);
        }

        #endregion

        #region Public Static Constant Properties

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        public static string TableName
        {
            // Used by Save's max-id query and returned by GetTableName; the other statements in
            // this class spell Customers literally, so changing this value alone does not change
            // them.
            get { return "Customers"; }
        }

        /// <summary>
        /// Gets the name of the table id column.
        /// </summary>
        public static string IdColumnName
        {
            // Used by Save's max-id query and GetIdColumnName; the where clauses in this class
            // write CustomerID literally.
            get { return "CustomerID"; }
        }

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Every setter follows this pattern: it assigns and raises PropertyChanged only when the
        /// value differs, so setting an equal value is silent. Strings compare by content with !=,
        /// so setting the same text again raises nothing, while null and the empty string count as
        /// different.
        /// </summary>
        public int CustomerID
        {
            get { return customerID; }
            set 
            {
                if (customerID != value) 
                {
                    this.customerID = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("CustomerID")); 
                }
            }
        }

        public string Lastname
        {
            get { return lastname; }
            set
            {
                if (lastname != value) 
                {
                    this.lastname = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Lastname")); 
                }
            }
        }

        public string Firstname
        {
            get { return firstname; }
            set
            {
                if (firstname != value) 
                {
                    this.firstname = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Firstname")); 
                }
            }
        }

        public int Sex
        {
            get { return sex; }
            set 
            {
                if (sex != value) 
                {
                    this.sex = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Sex")); 
                }
            }
        }

        public string Adress1
        {
            get { return adress1; }
            set
            {
                if (adress1 != value) 
                {
                    this.adress1 = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Adress1")); 
                }
            }
        }

        public string Adress2
        {
            get { return adress2; }
            set
            {
                if (adress2 != value) 
                {
                    this.adress2 = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Adress2")); 
                }
            }
        }

        public string Zip
        {
            get { return zip; }
            set
            {
                if (zip != value) 
                {
                    this.zip = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Zip")); 
                }
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                if (city != value) 
                {
                    this.city = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("City")); 
                }
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                if (state != value) 
                {
                    this.state = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("State")); 
                }
            }
        }

        public string Country
        {
            get { return country; }
            set
            {
                if (country != value) 
                {
                    this.country = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Country")); 
                }
            }
        }

        public string Phone_Home
        {
            get { return phone_Home; }
            set
            {
                if (phone_Home != value) 
                {
                    this.phone_Home = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Phone_Home")); 
                }
            }
        }

        public string Phone_Work
        {
            get { return phone_Work; }
            set
            {
                if (phone_Work != value) 
                {
                    this.phone_Work = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Phone_Work")); 
                }
            }
        }

        public string Notes
        {
            get { return notes; }
            set
            {
                if (notes != value) 
                {
                    this.notes = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Notes")); 
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind, so a value that differs only in Kind
        /// raises no event.
        /// </summary>
        public DateTime BirthDate
        {
            get { return birthDate; }
            set 
            {
                if (birthDate != value) 
                {
                    this.birthDate = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("BirthDate")); 
                }
            }
        }

        public string Health_insurance
        {
            get { return health_insurance; }
            set
            {
                if (health_insurance != value) 
                {
                    this.health_insurance = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Health_insurance")); 
                }
            }
        }

        public DateTime First_Created
        {
            get { return first_Created; }
            set 
            {
                if (first_Created != value) 
                {
                    this.first_Created = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("First_Created")); 
                }
            }
        }

        public DateTime Changed
        {
            get { return changed; }
            set 
            {
                if (changed != value) 
                {
                    this.changed = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Changed")); 
                }
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                if (email != value) 
                {
                    this.email = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Email")); 
                }
            }
        }

        public string HealthInsuranceCompany
        {
            get { return healthInsuranceCompany; }
            set
            {
                if (healthInsuranceCompany != value) 
                {
                    this.healthInsuranceCompany = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("HealthInsuranceCompany")); 
                }
            }
        }

        public string CustomerNumber
        {
            get { return customerNumber; }
            set
            {
                if (customerNumber != value) 
                {
                    this.customerNumber = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("CustomerNumber")); 
                }
            }
        }

        #endregion

        #region DataObject Members

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        /// <returns>The name of the table.</returns>
        public override string GetTableName()
        {
            // Instance overrides return the static names, so code holding only a DataObject
            // reference can reach them.
            return PersonsObject.TableName;
        }

        /// <summary>
        /// Gets the name of the table id column.
        /// </summary>
        /// <returns>The name of the table id column.</returns>
        public override string GetIdColumnName()
        {
            return PersonsObject.IdColumnName;
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Initializing new objects with the required default values after the objects are constructed.
        /// This is especially useful when you have foreign keys for some tables.
        /// </summary>
        public void InitRequiredState()
        { }

        /// <summary>
        /// Fills the object with the data of an OdbcDataReader.
        /// </summary>
        /// <param name="reader">The reader contains data.</param>
        public void Fill(OdbcDataReader reader)
        {
            // Lets a caller refill an existing instance from a reader row. Fetch replaces every
            // field and calls AcceptChanges, so any unsaved edits on this object are replaced.
            Fetch(reader);
        }

        /// <summary>
        /// Copies the data of this object to a target object.
        /// </summary>
        /// <param name="target">The target objcet.</param>
        public void CopyDataValues(PersonsObject target)
        {
            // Delegates to the static copy, with this object as the source.
            PersonsObject.CopyDataValues(this, target);
        }

        /// <summary>
        /// Save the object into the database.
        /// </summary>
        public override void Save()
        {
            // Delegates to the static Save, which chooses between insert and update by looking the
            // CustomerID up in the database.
            PersonsObject.Save(this);
        }

        /// <summary>
        /// Delete the current object from the data source.
        /// </summary>
        public void Delete()
        {
            // Removes the row with this object's CustomerID; the object keeps its field values
            // afterwards.
            PersonsObject.Delete(this);
        }
        /// <summary>
        /// Reload properties' values for unmodified properties from the database.
        /// </summary>
        public void Refresh()
        {
            // Partial refresh: fields the base class reports as modified keep their local values.
            this.Refresh(false);
        }

        /// <summary>
        /// Reload properties' values from the database.
        /// </summary>
        /// <param name="full">If true, reload values for all the properties regardless they have changed or not,
        /// otherwise, only reload for unmodified properties.</param>
        public void Refresh(bool full)
        {
            // Loads the stored row by CustomerID with a fresh query, and customerID itself is
            // never reassigned. Both branches write backing fields directly, so no PropertyChanged
            // is raised for values that change.
            PersonsObject ob = PersonsObject.GetByID(this.CustomerID);
            // Example: after Firstname is set locally, Refresh() keeps the new first name and
            // reloads every other column, while Refresh(true) replaces it with the stored one as
            // well.
            if (!full)
            {
                // The names passed to IsModified are the same strings the setters pass to
                // OnPropertyChanged.
                if (!this.IsModified("Lastname"))
                    this.lastname = ob.lastname;
                if (!this.IsModified("Firstname"))
                    this.firstname = ob.firstname;
                if (!this.IsModified("Sex"))
                    this.sex = ob.sex;
                if (!this.IsModified("Adress1"))
                    this.adress1 = ob.adress1;
                if (!this.IsModified("Adress2"))
                    this.adress2 = ob.adress2;
                if (!this.IsModified("Zip"))
                    this.zip = ob.zip;
                if (!this.IsModified("City"))
                    this.city = ob.city;
                if (!this.IsModified("State"))
                    this.state = ob.state;
                if (!this.IsModified("Country"))
                    this.country = ob.country;
                if (!this.IsModified("Phone_Home"))
                    this.phone_Home = ob.phone_Home;
                if (!this.IsModified("Phone_Work"))
                    this.phone_Work = ob.phone_Work;
                if (!this.IsModified("Notes"))
                    this.notes = ob.notes;
                if (!this.IsModified("BirthDate"))
                    this.birthDate = ob.birthDate;
                if (!this.IsModified("Health_insurance"))
                    this.health_insurance = ob.health_insurance;
                if (!this.IsModified("First_Created"))
                    this.first_Created = ob.first_Created;
                if (!this.IsModified("Changed"))
                    this.changed = ob.changed;
                if (!this.IsModified("Email"))
                    this.email = ob.email;
                if (!this.IsModified("HealthInsuranceCompany"))
                    this.healthInsuranceCompany = ob.healthInsuranceCompany;
                if (!this.IsModified("CustomerNumber"))
                    this.customerNumber = ob.customerNumber;
            }
            else
            {
                // Full refresh overwrites every column field except customerID with the stored
                // values.
                this.lastname = ob.lastname;
                this.firstname = ob.firstname;
                this.sex = ob.sex;
                this.adress1 = ob.adress1;
                this.adress2 = ob.adress2;
                this.zip = ob.zip;
                this.city = ob.city;
                this.state = ob.state;
                this.country = ob.country;
                this.phone_Home = ob.phone_Home;
                this.phone_Work = ob.phone_Work;
                this.notes = ob.notes;
                this.birthDate = ob.birthDate;
                this.health_insurance = ob.health_insurance;
                this.first_Created = ob.first_Created;
                this.changed = ob.changed;
                this.email = ob.email;
                this.healthInsuranceCompany = ob.healthInsuranceCompany;
                this.customerNumber = ob.customerNumber;
            }
            // AcceptChanges runs after either branch, including the local values kept in the
            // partial case.
            this.AcceptChanges();
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Reads every column by name, so the reader must contain all twenty columns; GetOrdinal
        /// throws IndexOutOfRangeException for a missing one. Values go straight into backing
        /// fields, so loading raises no PropertyChanged. Each null column gets a fixed substitute:
        /// 0 for numbers, the empty string for text and DateTime.Today for dates.
        /// </summary>
        private void Fetch(OdbcDataReader reader)
        {
            // Convert.ToInt32 accepts any numeric column type but throws OverflowException for a
            // value outside the int range.
            if (!reader.IsDBNull(reader.GetOrdinal("CustomerID")))
                this.customerID = Convert.ToInt32(reader["CustomerID"]);
            else
                this.customerID = 0;

            if (!reader.IsDBNull(reader.GetOrdinal("Lastname")))
                this.lastname = Convert.ToString(reader["Lastname"]);
            else
                this.lastname = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Firstname")))
                this.firstname = Convert.ToString(reader["Firstname"]);
            else
                this.firstname = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Sex")))
                this.sex = Convert.ToInt32(reader["Sex"]);
            else
                this.sex = 0;

            if (!reader.IsDBNull(reader.GetOrdinal("Adress1")))
                this.adress1 = Convert.ToString(reader["Adress1"]);
            else
                this.adress1 = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Adress2")))
                this.adress2 = Convert.ToString(reader["Adress2"]);
            else
                this.adress2 = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Zip")))
                this.zip = Convert.ToString(reader["Zip"]);
            else
                this.zip = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("City")))
                this.city = Convert.ToString(reader["City"]);
            else
                this.city = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("State")))
                this.state = Convert.ToString(reader["State"]);
            else
                this.state = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Country")))
                this.country = Convert.ToString(reader["Country"]);
            else
                this.country = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Phone_Home")))
                this.phone_Home = Convert.ToString(reader["Phone_Home"]);
            else
                this.phone_Home = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Phone_Work")))
                this.phone_Work = Convert.ToString(reader["Phone_Work"]);
            else
                this.phone_Work = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("Notes")))
                this.notes = Convert.ToString(reader["Notes"]);
            else
                this.notes = string.Empty;

            // A null date loads as today at midnight, so it can't be told apart from a stored date
            // of today.
            if (!reader.IsDBNull(reader.GetOrdinal("BirthDate")))
                this.birthDate = Convert.ToDateTime(reader["BirthDate"]);
            else
                this.birthDate = DateTime.Today;

            if (!reader.IsDBNull(reader.GetOrdinal("Health_insurance")))
                this.health_insurance = Convert.ToString(reader["Health_insurance"]);
            else
                this.health_insurance = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("First_Created")))
                this.first_Created = Convert.ToDateTime(reader["First_Created"]);
            else
                this.first_Created = DateTime.Today;

            if (!reader.IsDBNull(reader.GetOrdinal("Changed")))
                this.changed = Convert.ToDateTime(reader["Changed"]);
            else
                this.changed = DateTime.Today;

            if (!reader.IsDBNull(reader.GetOrdinal("Email")))
                this.email = Convert.ToString(reader["Email"]);
            else
                this.email = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("HealthInsuranceCompany")))
                this.healthInsuranceCompany = Convert.ToString(reader["HealthInsuranceCompany"]);
            else
                this.healthInsuranceCompany = string.Empty;

            if (!reader.IsDBNull(reader.GetOrdinal("CustomerNumber")))
                this.customerNumber = Convert.ToString(reader["CustomerNumber"]);
            else
                this.customerNumber = string.Empty;
         
            // The loaded event fires after AcceptChanges has run, so its handlers see the object
            // in that state.
            this.AcceptChanges();
            this.OnDataObjectLoaded(EventArgs.Empty);
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Copies every backing field, including customerID, so a later Save on the target looks up
        /// the same row as the source. No PropertyChanged is raised, and AcceptChanges is not
        /// called.
        /// </summary>
        public static void CopyDataValues(PersonsObject source, PersonsObject target)
        {
            target.customerID = source.customerID;
            target.lastname = source.lastname;
            target.firstname = source.firstname;
            target.sex = source.sex;
            target.adress1 = source.adress1;
            target.adress2 = source.adress2;
            target.zip = source.zip;
            target.city = source.city;
            target.state = source.state;
            target.country = source.country;
            target.phone_Home = source.phone_Home;
            target.phone_Work = source.phone_Work;
            target.notes = source.notes;
            target.birthDate = source.birthDate;
            target.health_insurance = source.health_insurance;
            target.first_Created = source.first_Created;
            target.changed = source.changed;
            target.email = source.email;
            target.healthInsuranceCompany = source.healthInsuranceCompany;
            target.customerNumber = source.customerNumber;
        }

        public static List<PersonsObject> GetAll()
        {
            // Empty parameter array, since the default select has no placeholders.
            OdbcParameter[] parameters = new OdbcParameter[]
			{
			};
            
            // Returns every row of the table, in whatever order the database yields them.
            return PersonsObject.Get(PersonsObject.defaultSelectStmt, parameters);
        }

        /// <summary>
        /// Returns the first matching row, or null when there is none; Save and Delete(long) use
        /// that null to detect a missing row. The id parameter is a long, while CustomerID is an
        /// int.
        /// </summary>
        public static PersonsObject GetByID(long id)
        {
            string sql = PersonsObject.defaultSelectStmt;
            // Appending to the default select gives a statement with one positional placeholder,
            // which the single parameter below fills.
            sql += "  where CustomerID = ?";

            OdbcParameter[] parameters = new OdbcParameter[]
			{
				new OdbcParameter("?", id),
			};
            
            List<PersonsObject> ret = PersonsObject.Get(sql, parameters);
            if (ret.Count > 0)
                return ret[0];
            else
                return null;
        }

        /// <summary>
        /// Reads all rows into the list before returning, so the reader is closed before any caller
        /// uses the objects; an empty result gives an empty list, never null.
        /// </summary>
        internal static List<PersonsObject> Get(string stmt, params OdbcParameter[] parameters)
        {
            List<PersonsObject> ret = new List<PersonsObject>();

            using (OdbcDataReader reader = MyDBISAMDb.ExecuteReader(stmt, parameters))
            {
                while (reader.Read())
                {
                    // Each row goes through the private constructor, so every object gets its
                    // defaults first and is then fully overwritten by Fetch.
                    ret.Add(new PersonsObject(reader));
                }
                // Closed explicitly here; the using block also disposes the reader if Read or
                // Fetch throws.
                reader.Close();
            }

            return ret;
        }

        /// <summary>
        /// Chooses the path from the database rather than from tracked modifications: when GetByID
        /// finds no row with ob.CustomerID it inserts, otherwise it updates. A new object has
        /// CustomerID 0, so it is inserted unless a row with id 0 exists. OnDataObjectSaving fires
        /// before the lookup, so a handler can still change the values that get written.
        /// </summary>
        public static void Save(PersonsObject ob)
        {
            ob.OnDataObjectSaving(EventArgs.Empty);

            // This lookup runs as its own query, outside the transaction used by the insert below.
            PersonsObject current = PersonsObject.GetByID(ob.CustomerID);

            string stmt;
            if (current == null)
            {
                // create new
                stmt = "insert into Customers (Lastname,Firstname,Sex,Adress1,Adress2,ZIP,City,State,Country,Phone_Home,Phone_Work,Notes,BirthDate,Health_insurance,First_Created,Changed,Email,HealthInsuranceCompany,CustomerNumber,";
                // TrimEnd drops the trailing comma left after the column list, and the same is
                // done for the placeholders below. CustomerID is not listed, so the database
                // supplies the new id.
                stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                // Nineteen placeholders, one per listed column. ODBC binds them by position, so
                // the parameters below must follow the column order exactly.
                stmt += ") values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,";
                stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                stmt += ") ";

                try
                {
                    List<OdbcParameter> parameters = new List<OdbcParameter>();
                    
                    // Values are read through the properties in the same order as the column list.
                    parameters.Add(new OdbcParameter("?", ob.Lastname));
                    parameters.Add(new OdbcParameter("?", ob.Firstname));
                    parameters.Add(new OdbcParameter("?", ob.Sex));
                    parameters.Add(new OdbcParameter("?", ob.Adress1));
                    parameters.Add(new OdbcParameter("?", ob.Adress2));
                    parameters.Add(new OdbcParameter("?", ob.Zip));
                    parameters.Add(new OdbcParameter("?", ob.City));
                    parameters.Add(new OdbcParameter("?", ob.State));
                    parameters.Add(new OdbcParameter("?", ob.Country));
                    parameters.Add(new OdbcParameter("?", ob.Phone_Home));
                    parameters.Add(new OdbcParameter("?", ob.Phone_Work));
                    parameters.Add(new OdbcParameter("?", ob.Notes));
                    parameters.Add(new OdbcParameter("?", ob.BirthDate));
                    parameters.Add(new OdbcParameter("?", ob.Health_insurance));
                    parameters.Add(new OdbcParameter("?", ob.First_Created));
                    parameters.Add(new OdbcParameter("?", ob.Changed));
                    parameters.Add(new OdbcParameter("?", ob.Email));
                    parameters.Add(new OdbcParameter("?", ob.HealthInsuranceCompany));
                    parameters.Add(new OdbcParameter("?", ob.CustomerNumber));
                    

                    // The insert and the read of its id share one transaction, so no other insert
                    // comes between them; leaving the using without a commit rolls it back.
                    using (OdbcConnection connection = new OdbcConnection(MyDBISAMDb.ConnectionString))
                    {
                        connection.Open();
                        OdbcTransaction transaction = connection.BeginTransaction();
                        MyDBISAMDb.ExecuteCommand(stmt, transaction, parameters.ToArray());

                        // Takes the largest CustomerID in the table, read inside the same
                        // transaction, as the id of the row just inserted.
                        stmt = "select max(" + PersonsObject.IdColumnName + ") from " + PersonsObject.TableName;
                        // Assigned through the property, so PropertyChanged fires for CustomerID
                        // before AcceptChanges runs at the end of Save.
                        ob.CustomerID = Convert.ToInt32(MyDBISAMDb.ExecuteScalar(stmt, transaction, new OdbcParameter[0]));
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Rethrows unchanged with its original stack trace, so AcceptChanges and the
                    // saved event at the end are skipped.
                    throw;
                }
            }
            else
            {
                // Builds a partial update. Each column whose value differs from the freshly read
                // row appends "Column = ?, " and adds its parameter in the same step, so
                // placeholders and parameters stay aligned.
                List<OdbcParameter> parameters = new List<OdbcParameter>();
                stmt = "update Customers set ";
                // The comparison is against the stored row, so a value that was changed and then
                // set back to its stored value is not written.
                if (current.Lastname != ob.Lastname)
                {
                    stmt += "Lastname = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Lastname));
                }
                
                if (current.Firstname != ob.Firstname)
                {
                    stmt += "Firstname = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Firstname));
                }
                
                if (current.Sex != ob.Sex)
                {
                    stmt += "Sex = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Sex));
                }
                
                if (current.Adress1 != ob.Adress1)
                {
                    stmt += "Adress1 = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Adress1));
                }
                
                if (current.Adress2 != ob.Adress2)
                {
                    stmt += "Adress2 = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Adress2));
                }
                
                if (current.Zip != ob.Zip)
                {
                    stmt += "Zip = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Zip));
                }
                
                if (current.City != ob.City)
                {
                    stmt += "City = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.City));
                }
                
                if (current.State != ob.State)
                {
                    stmt += "State = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.State));
                }
                
                if (current.Country != ob.Country)
                {
                    stmt += "Country = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Country));
                }
                
                if (current.Phone_Home != ob.Phone_Home)
                {
                    stmt += "Phone_Home = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Phone_Home));
                }
                
                if (current.Phone_Work != ob.Phone_Work)
                {
                    stmt += "Phone_Work = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Phone_Work));
                }
                
                if (current.Notes != ob.Notes)
                {
                    stmt += "Notes = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Notes));
                }
                
                // DateTime equality ignores Kind, so only a difference in ticks puts BirthDate
                // into the statement.
                if (current.BirthDate != ob.BirthDate)
                {
                    stmt += "BirthDate = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.BirthDate));
                }
                
                if (current.Health_insurance != ob.Health_insurance)
                {
                    stmt += "Health_insurance = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Health_insurance));
                }
                
                // Changed is always written with the current time, whatever ob.Changed holds, so
                // every update touches at least this column.
                DateTime newChanged = DateTime.Now;
                stmt += "Changed = ?, ";
                parameters.Add(new OdbcParameter("?", newChanged));

                if (current.Email != ob.Email)
                {
                    stmt += "Email = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.Email));
                }
                
                if (current.HealthInsuranceCompany != ob.HealthInsuranceCompany)
                {
                    stmt += "HealthInsuranceCompany = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.HealthInsuranceCompany));
                }
                if (current.CustomerNumber != ob.CustomerNumber)
                {
                    stmt += "CustomerNumber = ?, ";
                    parameters.Add(new OdbcParameter("?", ob.CustomerNumber));
                }
                
                // hasPK stays false and execUpdate stays true. Because the Changed parameter is
                // always added, the count is at least 1 and the update always runs. Example: when
                // nothing else differs, the statement is "update Customers set Changed = ? where
                // CustomerID = ?".
                bool hasPK = false;
                bool execUpdate = true;
                
                if (parameters.Count > 0 || hasPK)
                {
                    // Removes the trailing ", " after the last set clause before the where clause
                    // is appended.
                    stmt = stmt.TrimEnd(new char[] { ',', ' ' });
                    // CustomerID goes last because its placeholder is the last one in the finished
                    // statement.
                    parameters.Add(new OdbcParameter("?", ob.CustomerID));
                    
                    stmt += " where CustomerID = ?";

                    try
                    {
                        if (execUpdate)
                            MyDBISAMDb.ExecuteCommand(stmt, parameters.ToArray());
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                    
                    // Assigned only after the update returns, and through the property, so
                    // PropertyChanged fires and the object holds the timestamp that was written.
                    ob.Changed = newChanged;
                }
            }
            // Reached on both paths once writing has succeeded; it runs before the saved event, so
            // handlers see the object after AcceptChanges.
            ob.AcceptChanges();
            ob.OnDataObjectSaved(EventArgs.Empty);

        }

        public static void Delete(long objectID)
        {
            // When no row has this id, GetByID returns null and nothing is deleted.
            PersonsObject ob = PersonsObject.GetByID(objectID);
            if (ob != null)
                PersonsObject.Delete(ob);
        }

        /// <summary>
        /// Deletes by CustomerID alone. The Deleting event fires first, and the Deleted event fires
        /// only when the command did not throw.
        /// </summary>
        public static void Delete(PersonsObject ob)
        {
            ob.OnDataObjectDeleting(EventArgs.Empty);
            
            try
            {
                string stmt = "delete from Customers where CustomerID = ?";
                OdbcParameter parameter = new OdbcParameter("?", ob.CustomerID);
                MyDBISAMDb.ExecuteCommand(stmt, new OdbcParameter[] { parameter });
            }
            catch (Exception ex)
            {
                throw;
            }
            ob.OnDataObjectDeleted(EventArgs.Empty);
            
        }

        /// <summary>
        /// Returns a display projection rather than objects: CustomerID plus German aliases for
        /// last name, first name, birth date and customer number, ordered by last name.
        /// </summary>
        public static DataTable GetAllDataTable()
        {
            DataSet ds = new DataSet();

            ds = MyDBISAMDb.ExecuteDataSet(@"SELECT 
                                             CustomerID, 
                                             LastName as Nachname, 
                                             FirstName as Vorname,
                                             Birthdate as Geburtsdatum,
                                             CustomerNumber as Kundennummer
                                             FROM Customers
                                             ORDER BY
                                             LastName", new OdbcParameter[0]);
            // Only the first table of the returned data set is used; it holds the query rows.
            return ds.Tables[0];
        }

        public static DataTable GetByIDDataTable(int id)
        {
            DataSet ds = new DataSet();

            // The id is formatted into the SQL text instead of being bound as a parameter; an int
            // renders as digits with an optional minus sign. Example: id 7 gives "WHERE CustomerID
            // = 7".
            string pSQL = string.Format(@"SELECT 
                                           CustomerID, 
                                           LastName as Nachname, 
                                           FirstName as Vorname,
                                           Birthdate as Geburtsdatum,
                                           CustomerNumber as Kundennummer
                                           FROM Customers
                                           WHERE CustomerID = {0}
                                           ORDER BY
                                           LastName", id);

            ds = MyDBISAMDb.ExecuteDataSet(pSQL, new OdbcParameter[0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Finds customers with at least one Sessions row whose SerialnumberLeft or
        /// SerialnumberRight matches a given serial number. GROUP BY collapses the join to one row
        /// per customer, so a customer with several matching sessions appears once.
        /// </summary>
        public static DataTable GetAllDataTable(string serialnumberLeft, string serialnumberRight)
        {
            DataSet ds = new DataSet();

            bool leftNumHasValue = false;
            bool rightNumHasValue = false;

            // A value counts as present when it is not the empty string; both tests check the same
            // thing.
            if (serialnumberLeft != string.Empty && serialnumberLeft.Length > 0)
                leftNumHasValue = true;

            if (serialnumberRight != string.Empty && serialnumberRight.Length  > 0)
                rightNumHasValue = true;

            string pSQL;

            // With both values present, each column is checked against both, so the four
            // parameters repeat the pair in placeholder order. Example: left "A" and right "B"
            // match sessions whose left or right serial number is A or B.
            if (leftNumHasValue && rightNumHasValue)
            {
                pSQL = @"SELECT 
                                                 Customers.CustomerID, 
                                                 LastName as Nachname, 
                                                 FirstName as Vorname 
                                                 FROM Customers
                                                 INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                                 WHERE Sessions.SerialnumberLeft in (?, ?)
                                                 OR Sessions.SerialnumberRight in (?, ?)
                                                 GROUP BY 
                                                 Customers.CustomerID,
                                                 LastName,
                                                 FirstName
                                                 ORDER BY
                                                 LastName";

                ds = MyDBISAMDb.ExecuteDataSet(pSQL, new OdbcParameter[]
                {
                    new OdbcParameter("?", serialnumberLeft),
                    new OdbcParameter("?", serialnumberRight),
                    new OdbcParameter("?", serialnumberLeft),
                    new OdbcParameter("?", serialnumberRight)
                });
            }
            else if (leftNumHasValue)
            {
                // Only the left value is present: it fills both placeholders, so it is searched in
                // both serial number columns.
                pSQL = @"SELECT 
                                             Customers.CustomerID, 
                                             LastName as Nachname, 
                                             FirstName as Vorname 
                                             FROM Customers
                                             INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                             WHERE Sessions.SerialnumberLeft in (?)
                                             OR Sessions.SerialnumberRight in (?)
                                             GROUP BY 
                                             Customers.CustomerID,
                                             LastName,
                                             FirstName                                             
                                             ORDER BY
                                             LastName";

                ds = MyDBISAMDb.ExecuteDataSet(pSQL, new OdbcParameter[]
                {
                    new OdbcParameter("?", serialnumberLeft),
                    new OdbcParameter("?", serialnumberLeft)
                });
            }
            else
            {
                // Reached whenever the left value is empty, whether or not the right one is
                // present. When both are empty, the empty string is bound to both placeholders, so
                // only sessions whose serial number columns hold that empty string match.
                pSQL = @"SELECT 
                                             Customers.CustomerID, 
                                             LastName as Nachname, 
                                             FirstName as Vorname 
                                             FROM Customers
                                             INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                             WHERE Sessions.SerialnumberLeft in (?)
                                             OR Sessions.SerialnumberRight in (?)
                                             GROUP BY 
                                             Customers.CustomerID,
                                             LastName,
                                             FirstName
                                             ORDER BY
                                             LastName";

                ds = MyDBISAMDb.ExecuteDataSet(pSQL, new OdbcParameter[]
                {
                    new OdbcParameter("?", serialnumberRight),
                    new OdbcParameter("?", serialnumberRight)
                });
            }


            // Every branch assigns ds, so the table returned here comes from the branch that ran.
            return ds.Tables[0];
        }

        /// <summary>
        /// Shared base statement for GetAll and GetByID; selecting all columns is what lets Fetch
        /// find each of its twenty columns by name.
        /// </summary>
        private static String defaultSelectStmt = "select * from Customers";
        #endregion
    }
}
