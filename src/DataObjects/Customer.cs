/*
 * Maps rows of the customers table to Customer objects and writes them back, sending SQL Server or
 * DBIsam (ODBC) statements according to GlobalInfo.DatabaseType. Reads go through Get, which runs
 * a statement via MultiDb and builds one Customer per row with Fetch. Save reloads the stored row
 * by CustomerID, inserts when there is none, and otherwise updates only the columns whose values
 * differ from that row. Save and Delete open, commit and dispose their own transaction when the
 * caller passes none, except the DBIsam update path, which runs on whatever transaction it
 * receives. The DataTable methods at the end return reduced, renamed column sets straight from
 * queries rather than Customer objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using LorvoNia.Helpers;
using LorvoNia.DataAccess;

namespace LorvoNia.DataObjects {
  /// <summary>
  /// Each private field holds one column of the customers table. The public setters raise
  /// PropertyChanged only when the value actually changes, while Fetch, Refresh and CopyDataValues
  /// assign the fields directly and raise no events.
  /// </summary>
  public class Customer : DataObject {
    /// <summary>
    /// Sets the same defaults that Fetch stores for NULL columns: zero, empty strings, false and
    /// null dates. A new object and a loaded row full of NULLs therefore hold identical values.
    /// </summary>
    public Customer() {
      customerID = 0;
      lastName = string.Empty;
      firstName = string.Empty;
      sex = false;
      adress1 = string.Empty;
      adress2 = string.Empty;
      zIP = string.Empty;
      city = string.Empty;
      state = string.Empty;
      country = string.Empty;
      phone_Home = string.Empty;
      phone_Work = string.Empty;
      notes = string.Empty;
      birthDate = null;
      health_insurance = string.Empty;
      first_Created = null;
      changed = null;
      email = string.Empty;
      healthInsuranceCompany = string.Empty;
      customerNumber = string.Empty;
      
      // Set states for initial values
      InitRequiredState();
    }

    /// <summary>
    /// Called by Get once for each row the reader is positioned on. Chaining to this() sets the
    /// defaults and the required state first, and then Fetch overwrites every field from the row.
    /// </summary>
    private Customer(DbDataReader reader, DbTransaction transaction) : this() {
      Fetch(reader, transaction);
    }

    /// <summary>
    /// Base query for GetAll and GetByID. GetByID appends its own where clause to this text, so the
    /// text must stay a plain select without a where or order by of its own.
    /// </summary>
    private static string defaultSelectStmt = "select * from customers";

    #region Properties

    /// <summary>
    /// Static counterparts of GetTableName and GetIdColumnName, readable without an instance.
    /// </summary>
    public static string TableName {
      get {
        return "customers";
      }
    }

    public static string IdColumnName {
      get {
        return "CustomerID";
      }
    }

    /// <summary>
    /// Database key, zero on a new object. After an insert, Save replaces it with the key the
    /// database generated.
    /// </summary>
    private int customerID;
    /// <summary>
    /// In this setter and all those below, strings compare by value and nullable dates compare
    /// equal when both are null. Assigning the same content again therefore raises no
    /// PropertyChanged.
    /// </summary>
    public int CustomerID {
      get { return customerID; }
      set {
        if (customerID != value) {
          this.customerID = value;
          OnPropertyChanged(new PropertyChangedEventArgs("CustomerID"));
        }
      }
    }

    /// <summary>
    /// The only field marked required by InitRequiredState. Unlike the other strings, the SQL
    /// Server insert sends it as it is and never turns an empty value into NULL.
    /// </summary>
    private string lastName;
    public string LastName {
      get { return lastName; }
      set {
        if (lastName != value) {
          this.lastName = value;
          OnPropertyChanged(new PropertyChangedEventArgs("LastName"));
        }
      }
    }

    private string firstName;
    public string FirstName {
      get { return firstName; }
      set {
        if (firstName != value) {
          this.firstName = value;
          OnPropertyChanged(new PropertyChangedEventArgs("FirstName"));
        }
      }
    }

    /// <summary>
    /// On SQL Server, Save writes false as NULL, and Fetch reads NULL back as false, so the value
    /// round-trips unchanged.
    /// </summary>
    private bool sex;
    public bool Sex {
      get { return sex; }
      set {
        if (sex != value) {
          this.sex = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Sex"));
        }
      }
    }

    private string adress1;
    public string Adress1 {
      get { return adress1; }
      set {
        if (adress1 != value) {
          this.adress1 = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Adress1"));
        }
      }
    }

    private string adress2;
    public string Adress2 {
      get { return adress2; }
      set {
        if (adress2 != value) {
          this.adress2 = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Adress2"));
        }
      }
    }

    private string zIP;
    public string ZIP {
      get { return zIP; }
      set {
        if (zIP != value) {
          this.zIP = value;
          OnPropertyChanged(new PropertyChangedEventArgs("ZIP"));
        }
      }
    }

    private string city;
    public string City {
      get { return city; }
      set {
        if (city != value) {
          this.city = value;
          OnPropertyChanged(new PropertyChangedEventArgs("City"));
        }
      }
    }

    private string state;
    public string State {
      get { return state; }
      set {
        if (state != value) {
          this.state = value;
          OnPropertyChanged(new PropertyChangedEventArgs("State"));
        }
      }
    }

    private string country;
    public string Country {
      get { return country; }
      set {
        if (country != value) {
          this.country = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Country"));
        }
      }
    }

    private string phone_Home;
    public string Phone_Home {
      get { return phone_Home; }
      set {
        if (phone_Home != value) {
          this.phone_Home = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Phone_Home"));
        }
      }
    }

    private string phone_Work;
    public string Phone_Work {
      get { return phone_Work; }
      set {
        if (phone_Work != value) {
          this.phone_Work = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Phone_Work"));
        }
      }
    }

    private string notes;
    public string Notes {
      get { return notes; }
      set {
        if (notes != value) {
          this.notes = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Notes"));
        }
      }
    }

    /// <summary>
    /// Null means no date. The SQL Server statements send null as DBNull, and Fetch turns a NULL
    /// column back into null.
    /// </summary>
    private DateTime? birthDate;
    public DateTime? BirthDate {
      get { return birthDate; }
      set {
        if (birthDate != value) {
          this.birthDate = value;
          OnPropertyChanged(new PropertyChangedEventArgs("BirthDate"));
        }
      }
    }

    private string health_insurance;
    public string Health_insurance {
      get { return health_insurance; }
      set {
        if (health_insurance != value) {
          this.health_insurance = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Health_insurance"));
        }
      }
    }

    /// <summary>
    /// Set by the insert path of Save to the same timestamp it gives changed. The DBIsam update
    /// never writes it.
    /// </summary>
    private DateTime? first_Created;
    public DateTime? First_Created {
      get { return first_Created; }
      set {
        if (first_Created != value) {
          this.first_Created = value;
          OnPropertyChanged(new PropertyChangedEventArgs("First_Created"));
        }
      }
    }

    /// <summary>
    /// On DBIsam, every update of an existing row overwrites this column with the current time. On
    /// SQL Server, an update writes it only when the local value differs from the stored one.
    /// </summary>
    private DateTime? changed;
    public DateTime? Changed {
      get { return changed; }
      set {
        if (changed != value) {
          this.changed = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Changed"));
        }
      }
    }

    private string email;
    public string Email {
      get { return email; }
      set {
        if (email != value) {
          this.email = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Email"));
        }
      }
    }

    private string healthInsuranceCompany;
    public string HealthInsuranceCompany {
      get { return healthInsuranceCompany; }
      set {
        if (healthInsuranceCompany != value) {
          this.healthInsuranceCompany = value;
          OnPropertyChanged(new PropertyChangedEventArgs("HealthInsuranceCompany"));
        }
      }
    }

    private string customerNumber;
    public string CustomerNumber {
      get { return customerNumber; }
      set {
        if (customerNumber != value) {
          this.customerNumber = value;
          OnPropertyChanged(new PropertyChangedEventArgs("CustomerNumber"));
        }
      }
    }
    #endregion

    #region Database Methods
	
    /// <summary>
    /// Overrides for the DataObject base class; each returns the matching static value.
    /// </summary>
    public override string GetTableName() {
      return TableName;
    }

    public override string GetIdColumnName() {
      return IdColumnName;
    }

    #region Initialize required state

    /// <summary>
    /// Marks LastName as required through the base class. The public constructor calls it after all
    /// defaults are assigned.
    /// </summary>
    public void InitRequiredState() {
	  SetRequiredState("LastName", true);
    }

    #endregion

    /// <summary>
    /// Loads the current row of a reader that the caller has already advanced with Read. The row
    /// must contain every column Fetch looks up by name.
    /// </summary>
    public void Fill(DbDataReader reader) {
      Fetch(reader, null);
    }

    /// <summary>
    /// Copies this object's fields, the key included, into target through the static overload.
    /// </summary>
    public void CopyDataValues(Customer target) {
      CopyDataValues(this, target);
    }

    /// <summary>
    /// Saves without a caller transaction, so Save opens its own where its path does so.
    /// </summary>
    public override void Save() {
      Save(this);
    }

    /// <summary>
    /// Deletes without a caller transaction; the static overload then opens and commits one itself.
    /// </summary>
    public void Delete() {
      Delete(this);
    }

    public void Delete(DbTransaction transaction) {
      Delete(this, transaction);
    }

    /// <summary>
    /// All Refresh overloads end in Refresh(bool, DbTransaction). Without the flag, full is false,
    /// so local edits are kept.
    /// </summary>
    public void Refresh() {
      this.Refresh(false);
    }

    public void Refresh(bool full) {
      this.Refresh(full, null);
    }

    public void Refresh(DbTransaction transaction) {
      this.Refresh(false, transaction);
    }

    /// <summary>
    /// Reloads the stored row by CustomerID and copies its values into this object. The key itself
    /// is not copied, since it is what the lookup used. Without full, fields that IsModified
    /// reports as edited keep their local values and all others take the stored ones; with full,
    /// every field is overwritten. Fields are assigned directly, so no PropertyChanged is raised,
    /// and AcceptChanges is called at the end, as Fetch does. Example: if FirstName was edited to
    /// "Anna" and City was not, a partial refresh keeps "Anna" and takes City from the database.
    /// </summary>
    public void Refresh(bool full, DbTransaction transaction) {
      Customer temp = Customer.GetByID(this.CustomerID, transaction);
      // The names checked here are the same strings the setters pass to OnPropertyChanged. When
      // renaming a property, change both in step.
      if (!full) {
        if (!this.IsModified("LastName")) {
          this.lastName = temp.lastName;
        }
        if (!this.IsModified("FirstName")) {
          this.firstName = temp.firstName;
        }
        if (!this.IsModified("Sex")) {
          this.sex = temp.sex;
        }
        if (!this.IsModified("Adress1")) {
          this.adress1 = temp.adress1;
        }
        if (!this.IsModified("Adress2")) {
          this.adress2 = temp.adress2;
        }
        if (!this.IsModified("ZIP")) {
          this.zIP = temp.zIP;
        }
        if (!this.IsModified("City")) {
          this.city = temp.city;
        }
        if (!this.IsModified("State")) {
          this.state = temp.state;
        }
        if (!this.IsModified("Country")) {
          this.country = temp.country;
        }
        if (!this.IsModified("Phone_Home")) {
          this.phone_Home = temp.phone_Home;
        }
        if (!this.IsModified("Phone_Work")) {
          this.phone_Work = temp.phone_Work;
        }
        if (!this.IsModified("Notes")) {
          this.notes = temp.notes;
        }
        if (!this.IsModified("BirthDate")) {
          this.birthDate = temp.birthDate;
        }
        if (!this.IsModified("Health_insurance")) {
          this.health_insurance = temp.health_insurance;
        }
        if (!this.IsModified("First_Created")) {
          this.first_Created = temp.first_Created;
        }
        if (!this.IsModified("Changed")) {
          this.changed = temp.changed;
        }
        if (!this.IsModified("Email")) {
          this.email = temp.email;
        }
        if (!this.IsModified("HealthInsuranceCompany")) {
          this.healthInsuranceCompany = temp.healthInsuranceCompany;
        }
        if (!this.IsModified("CustomerNumber")) {
          this.customerNumber = temp.customerNumber;
        }
      }
      else {
        // The full branch discards every local edit in favour of the stored row.
        this.lastName = temp.lastName;
        this.firstName = temp.firstName;
        this.sex = temp.sex;
        this.adress1 = temp.adress1;
        this.adress2 = temp.adress2;
        this.zIP = temp.zIP;
        this.city = temp.city;
        this.state = temp.state;
        this.country = temp.country;
        this.phone_Home = temp.phone_Home;
        this.phone_Work = temp.phone_Work;
        this.notes = temp.notes;
        this.birthDate = temp.birthDate;
        this.health_insurance = temp.health_insurance;
        this.first_Created = temp.first_Created;
        this.changed = temp.changed;
        this.email = temp.email;
        this.healthInsuranceCompany = temp.healthInsuranceCompany;
        this.customerNumber = temp.customerNumber;
      }
      this.AcceptChanges();
    }

    
	
    /// <summary>
    /// Reads every column of the current row by name. A NULL column sets its field to the
    /// constructor's default for that type: 0, an empty string, false or null. Columns are looked
    /// up with GetOrdinal, so the row must contain each named column; the select * in
    /// defaultSelectStmt supplies them. AcceptChanges runs before DataObjectLoaded is raised, so
    /// handlers see the object after all values are in place.
    /// </summary>
    private void Fetch(DbDataReader reader, DbTransaction transaction) {
      if (!reader.IsDBNull(reader.GetOrdinal("CustomerID"))) {
        // Convert.ToInt32 accepts any numeric column type. It throws OverflowException for a value
        // outside the int range.
        customerID = Convert.ToInt32(reader["CustomerID"]);
      }
      else {
        customerID = 0;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("LastName"))) {
        lastName = Convert.ToString(reader["LastName"]);
      }
      else {
        lastName = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("FirstName"))) {
        firstName = Convert.ToString(reader["FirstName"]);
      }
      else {
        firstName = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Sex"))) {
        // Convert.ToBoolean accepts a boolean value, or a number where any nonzero value gives
        // true.
        sex = Convert.ToBoolean(reader["Sex"]);
      }
      else {
        sex = false;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Adress1"))) {
        adress1 = Convert.ToString(reader["Adress1"]);
      }
      else {
        adress1 = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Adress2"))) {
        adress2 = Convert.ToString(reader["Adress2"]);
      }
      else {
        adress2 = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("ZIP"))) {
        zIP = Convert.ToString(reader["ZIP"]);
      }
      else {
        zIP = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("City"))) {
        city = Convert.ToString(reader["City"]);
      }
      else {
        city = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("State"))) {
        state = Convert.ToString(reader["State"]);
      }
      else {
        state = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Country"))) {
        country = Convert.ToString(reader["Country"]);
      }
      else {
        country = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Phone_Home"))) {
        phone_Home = Convert.ToString(reader["Phone_Home"]);
      }
      else {
        phone_Home = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Phone_Work"))) {
        phone_Work = Convert.ToString(reader["Phone_Work"]);
      }
      else {
        phone_Work = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Notes"))) {
        notes = Convert.ToString(reader["Notes"]);
      }
      else {
        notes = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("BirthDate"))) {
        // A non-NULL date column always yields a date; only NULL leaves the field null.
        birthDate = Convert.ToDateTime(reader["BirthDate"]);
      }
      else {
        birthDate = null;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Health_insurance"))) {
        health_insurance = Convert.ToString(reader["Health_insurance"]);
      }
      else {
        health_insurance = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("First_Created"))) {
        first_Created = Convert.ToDateTime(reader["First_Created"]);
      }
      else {
        first_Created = null;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Changed"))) {
        changed = Convert.ToDateTime(reader["Changed"]);
      }
      else {
        changed = null;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("Email"))) {
        email = Convert.ToString(reader["Email"]);
      }
      else {
        email = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("HealthInsuranceCompany"))) {
        healthInsuranceCompany = Convert.ToString(reader["HealthInsuranceCompany"]);
      }
      else {
        healthInsuranceCompany = string.Empty;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("CustomerNumber"))) {
        customerNumber = Convert.ToString(reader["CustomerNumber"]);
      }
      else {
        customerNumber = string.Empty;
      }
      // Runs after the last column is read, so the whole row is loaded before the change state is
      // reset and the event fires.
      this.AcceptChanges();
      this.OnDataObjectLoaded(new EventArgs());
    }
	
    /// <summary>
    /// Copies every field, the key included, by direct assignment. The target raises no
    /// PropertyChanged, and this method does not call AcceptChanges on it.
    /// </summary>
    public static void CopyDataValues(Customer source, Customer target) { 
      target.customerID = source.customerID;
      target.lastName = source.lastName;
      target.firstName = source.firstName;
      target.sex = source.sex;
      target.adress1 = source.adress1;
      target.adress2 = source.adress2;
      target.zIP = source.zIP;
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

    #region Static Methods

    /// <summary>
    /// Returns every row, in whatever order the database produces, since the query has no order by.
    /// </summary>
    public static List<Customer> GetAll() {
      return Customer.GetAll(null);
    }

    /// <summary>
    /// Runs the plain select inside the given transaction, or without one when it is null.
    /// </summary>
    public static List<Customer> GetAll(DbTransaction transaction) {
      return Customer.Get(Customer.defaultSelectStmt, transaction);
    }

    /// <summary>
    /// Looks up one customer without a caller transaction.
    /// </summary>
    public static Customer GetByID(long id) {
      return Customer.GetByID(id, null);
    }

    /// <summary>
    /// Builds a where clause on CustomerID, using a named parameter on SQL Server and a positional
    /// ? on DBIsam. Returns the first row found, or null when no row matches. Save, Refresh and
    /// Delete(long) all rely on the null result to detect a missing row.
    /// </summary>
    public static Customer GetByID(long id, DbTransaction transaction) {
      List<Customer> temp = null;
      if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer) {
        // The appended text starts with spaces, so it joins the base select as "... from customers
        // where ...".
        temp = Customer.Get(Customer.defaultSelectStmt + "  where [CustomerID] = @__identity", transaction, new SqlParameter("@__identity", id));
      }
      else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam) {
        temp = Customer.Get(Customer.defaultSelectStmt + "  where CustomerID = ?", transaction, new OdbcParameter("?", id));
      }
      if (temp.Count > 0) {
        return temp[0];
      }
      else {
        return null;
      }
    }
    
    /// <summary>
    /// Runs stmt through MultiDb.ExecuteReader with the given transaction and parameters and turns
    /// each row into a Customer. An empty result gives an empty list, not null. The using block
    /// disposes the reader even when a row fails to load; the exception then propagates and no
    /// partial list is returned.
    /// </summary>
    internal static List<Customer> Get(string stmt, DbTransaction transaction, params DbParameter[] parameters) {
      List<Customer> result = new List<Customer>();
      using (DbDataReader reader = MultiDb.ExecuteReader(stmt, transaction, parameters)) {
        while (reader.Read()) {
          result.Add(new Customer(reader, transaction));
        }
        reader.Close();
      }
      return result;
    }

    /// <summary>
    /// Saves without a caller transaction.
    /// </summary>
    public static void Save(Customer ob) {
      Save(ob, null);
    }

    /// <summary>
    /// Raises DataObjectSaving, then reads the stored row by CustomerID to choose between insert
    /// and update. A CustomerID with no matching row, whatever its value, leads to an insert, and
    /// the object then receives the newly generated key. Every path that does not throw ends with
    /// AcceptChanges and DataObjectSaved. This includes SQL Server updates where nothing differed
    /// and no statement was sent.
    /// </summary>
    public static void Save(Customer ob, DbTransaction transaction) {
      ob.OnDataObjectSaving(new EventArgs());

      // The lookup runs in the caller's transaction when one is given, so it sees that
      // transaction's own uncommitted writes.
      Customer temp = Customer.GetByID(ob.CustomerID, transaction);
      string stmt = string.Empty;
      if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer) {
        if (temp == null) {
          // One timestamp is used for both columns, so a new row starts with First_Created equal
          // to Changed. First_Created goes through its setter and raises PropertyChanged; changed
          // is assigned to the field and raises nothing.
          DateTime dateTimeNow = DateTime.Now;
          ob.First_Created = dateTimeNow;
          ob.changed = dateTimeNow;
          // Both the column list and the value list end with a comma that TrimEnd removes. For
          // example, "...[CustomerNumber]," becomes "...[CustomerNumber]" before ") values (" is
          // appended. The two lists must name the same columns in the same order.
          stmt = "insert into customers ([LastName],[FirstName],[Sex],[Adress1],[Adress2],[ZIP],[City],[State],[Country],[Phone_Home],[Phone_Work],[Notes],[BirthDate],[Health_insurance],[First_Created],[Changed],[Email],[HealthInsuranceCompany],[CustomerNumber],";
          stmt = stmt.TrimEnd(new char[] { ',', ' ' });
          stmt += ") values (@LastName,@FirstName,@Sex,@Adress1,@Adress2,@ZIP,@City,@State,@Country,@Phone_Home,@Phone_Work,@Notes,@BirthDate,@Health_insurance,@First_Created,@Changed,@Email,@HealthInsuranceCompany,@CustomerNumber,";
          stmt = stmt.TrimEnd(new char[] { ',', ' ' });
          stmt += ") ";
          // The appended select stores the key generated by this insert in the output parameter
          // @__identity. scope_identity returns only identity values from the current scope, so
          // keys created by inserts in other scopes, such as triggers, do not appear here.
          stmt += "; select @__identity = scope_identity() ";
          bool isInternalTransaction = false;
          // An internal transaction is opened only when the caller passed none.
          // isInternalTransaction records this, so that commit, rollback and dispose touch only a
          // transaction this method owns.
          if (transaction == null) {
            transaction = SqlDb.BeginTransaction();
            isInternalTransaction = true;
          }
          try {
            // The output parameter is typed BigInt. Convert.ToInt32 below throws OverflowException
            // for a key above 2147483647.
            DbParameter param_ident = new SqlParameter("@__identity", System.Data.SqlDbType.BigInt);
            param_ident.Direction = System.Data.ParameterDirection.Output;
            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(param_ident);
            // LastName goes in unchanged. For the other columns, empty strings, a false Sex and
            // null dates are sent as DBNull, and Fetch maps each of these back to the same
            // default. Example: City "" is stored as NULL and read back as "".
            parms.Add(new SqlParameter("@LastName", ob.LastName));
            parms.Add(new SqlParameter("@FirstName", ob.FirstName == string.Empty ? DBNull.Value : (object)ob.FirstName));
            parms.Add(new SqlParameter("@Sex", ob.Sex == false ? DBNull.Value : (object)ob.Sex));
            parms.Add(new SqlParameter("@Adress1", ob.Adress1 == string.Empty ? DBNull.Value : (object)ob.Adress1));
            parms.Add(new SqlParameter("@Adress2", ob.Adress2 == string.Empty ? DBNull.Value : (object)ob.Adress2));
            parms.Add(new SqlParameter("@ZIP", ob.ZIP == string.Empty ? DBNull.Value : (object)ob.ZIP));
            parms.Add(new SqlParameter("@City", ob.City == string.Empty ? DBNull.Value : (object)ob.City));
            parms.Add(new SqlParameter("@State", ob.State == string.Empty ? DBNull.Value : (object)ob.State));
            parms.Add(new SqlParameter("@Country", ob.Country == string.Empty ? DBNull.Value : (object)ob.Country));
            parms.Add(new SqlParameter("@Phone_Home", ob.Phone_Home == string.Empty ? DBNull.Value : (object)ob.Phone_Home));
            parms.Add(new SqlParameter("@Phone_Work", ob.Phone_Work == string.Empty ? DBNull.Value : (object)ob.Phone_Work));
            parms.Add(new SqlParameter("@Notes", ob.Notes == string.Empty ? DBNull.Value : (object)ob.Notes));
            parms.Add(new SqlParameter("@BirthDate", ob.BirthDate == null ? DBNull.Value : (object)ob.BirthDate));
            parms.Add(new SqlParameter("@Health_insurance", ob.Health_insurance == string.Empty ? DBNull.Value : (object)ob.Health_insurance));
            parms.Add(new SqlParameter("@First_Created", ob.First_Created == null ? DBNull.Value : (object)ob.First_Created));
            parms.Add(new SqlParameter("@Changed", ob.Changed == null ? DBNull.Value : (object)ob.Changed));
            parms.Add(new SqlParameter("@Email", ob.Email == string.Empty ? DBNull.Value : (object)ob.Email));
            parms.Add(new SqlParameter("@HealthInsuranceCompany", ob.HealthInsuranceCompany == string.Empty ? DBNull.Value : (object)ob.HealthInsuranceCompany));
            parms.Add(new SqlParameter("@CustomerNumber", ob.CustomerNumber == string.Empty ? DBNull.Value : (object)ob.CustomerNumber));
            MultiDb.ExecuteCommand(stmt, transaction, parms.ToArray());

            // Once ExecuteCommand returns, the output parameter carries the new key. Setting it
            // through the property raises PropertyChanged for CustomerID.
            ob.CustomerID = Convert.ToInt32(param_ident.Value);
            if (isInternalTransaction) {
              // A transaction passed in by the caller is left open here; committing it is the
              // caller's job.
              MultiDb.CommitTransaction(transaction);
            }
          }
          catch (Exception e) {
            if (isInternalTransaction) {
              // Only an internal transaction is rolled back. A bare throw rethrows the original
              // exception with its stack trace, and a caller's transaction is left for the caller
              // to handle.
              MultiDb.RollbackTransaction(transaction);
            }
            throw;
          }
          finally {
            if (isInternalTransaction) {
              // Disposes the internal transaction after either a commit or a rollback.
              transaction.Dispose();
            }
          }
        }
        else {
          // Compares each field of ob with the freshly read row and adds only the columns that
          // differ. Example: if only City changed to "", the text becomes "update customers set
          // [City] = @City, " with @City bound to DBNull. It is then trimmed and completed to "...
          // [City] = @City where [CustomerID] = @__identity".
          List<DbParameter> parms = new List<DbParameter>();
          stmt = "update customers set ";
          if (temp.LastName != ob.LastName) {
            stmt += "[LastName] = @LastName, ";
            parms.Add(new SqlParameter("@LastName", ob.LastName));
          }
          if (temp.FirstName != ob.FirstName) {
            stmt += "[FirstName] = @FirstName, ";
            parms.Add(new SqlParameter("@FirstName", ob.FirstName == string.Empty ? DBNull.Value : (object)ob.FirstName));
          }
          // Sex follows the same false-to-NULL mapping as the insert, so a change to false stores
          // NULL.
          if (temp.Sex != ob.Sex) {
            stmt += "[Sex] = @Sex, ";
            parms.Add(new SqlParameter("@Sex", ob.Sex == false ? DBNull.Value : (object)ob.Sex));
          }
          if (temp.Adress1 != ob.Adress1) {
            stmt += "[Adress1] = @Adress1, ";
            parms.Add(new SqlParameter("@Adress1", ob.Adress1 == string.Empty ? DBNull.Value : (object)ob.Adress1));
          }
          if (temp.Adress2 != ob.Adress2) {
            stmt += "[Adress2] = @Adress2, ";
            parms.Add(new SqlParameter("@Adress2", ob.Adress2 == string.Empty ? DBNull.Value : (object)ob.Adress2));
          }
          if (temp.ZIP != ob.ZIP) {
            stmt += "[ZIP] = @ZIP, ";
            parms.Add(new SqlParameter("@ZIP", ob.ZIP == string.Empty ? DBNull.Value : (object)ob.ZIP));
          }
          if (temp.City != ob.City) {
            stmt += "[City] = @City, ";
            parms.Add(new SqlParameter("@City", ob.City == string.Empty ? DBNull.Value : (object)ob.City));
          }
          if (temp.State != ob.State) {
            stmt += "[State] = @State, ";
            parms.Add(new SqlParameter("@State", ob.State == string.Empty ? DBNull.Value : (object)ob.State));
          }
          if (temp.Country != ob.Country) {
            stmt += "[Country] = @Country, ";
            parms.Add(new SqlParameter("@Country", ob.Country == string.Empty ? DBNull.Value : (object)ob.Country));
          }
          if (temp.Phone_Home != ob.Phone_Home) {
            stmt += "[Phone_Home] = @Phone_Home, ";
            parms.Add(new SqlParameter("@Phone_Home", ob.Phone_Home == string.Empty ? DBNull.Value : (object)ob.Phone_Home));
          }
          if (temp.Phone_Work != ob.Phone_Work) {
            stmt += "[Phone_Work] = @Phone_Work, ";
            parms.Add(new SqlParameter("@Phone_Work", ob.Phone_Work == string.Empty ? DBNull.Value : (object)ob.Phone_Work));
          }
          if (temp.Notes != ob.Notes) {
            stmt += "[Notes] = @Notes, ";
            parms.Add(new SqlParameter("@Notes", ob.Notes == string.Empty ? DBNull.Value : (object)ob.Notes));
          }
          // The lifted comparison treats a date and null as different and two nulls as equal.
          if (temp.BirthDate != ob.BirthDate) {
            stmt += "[BirthDate] = @BirthDate, ";
            parms.Add(new SqlParameter("@BirthDate", ob.BirthDate == null ? DBNull.Value : (object)ob.BirthDate));
          }
          if (temp.Health_insurance != ob.Health_insurance) {
            stmt += "[Health_insurance] = @Health_insurance, ";
            parms.Add(new SqlParameter("@Health_insurance", ob.Health_insurance == string.Empty ? DBNull.Value : (object)ob.Health_insurance));
          }
          if (temp.First_Created != ob.First_Created) {
            stmt += "[First_Created] = @First_Created, ";
            parms.Add(new SqlParameter("@First_Created", ob.First_Created == null ? DBNull.Value : (object)ob.First_Created));
          }
          // This path never stamps the current time. Changed is written only when the caller set
          // it to a value other than the stored one.
          if (temp.Changed != ob.Changed) {
            stmt += "[Changed] = @Changed, ";
            parms.Add(new SqlParameter("@Changed", ob.Changed == null ? DBNull.Value : (object)ob.Changed));
          }
          if (temp.Email != ob.Email) {
            stmt += "[Email] = @Email, ";
            parms.Add(new SqlParameter("@Email", ob.Email == string.Empty ? DBNull.Value : (object)ob.Email));
          }
          if (temp.HealthInsuranceCompany != ob.HealthInsuranceCompany) {
            stmt += "[HealthInsuranceCompany] = @HealthInsuranceCompany, ";
            parms.Add(new SqlParameter("@HealthInsuranceCompany", ob.HealthInsuranceCompany == string.Empty ? DBNull.Value : (object)ob.HealthInsuranceCompany));
          }
          if (temp.CustomerNumber != ob.CustomerNumber) {
            stmt += "[CustomerNumber] = @CustomerNumber, ";
            parms.Add(new SqlParameter("@CustomerNumber", ob.CustomerNumber == string.Empty ? DBNull.Value : (object)ob.CustomerNumber));
          }
          bool isModified = false;
          bool dbUpdate = true;

          // When no column differs, parms is empty and no statement is sent.
          if (parms.Count > 0 || isModified) {
            stmt = stmt.TrimEnd(new char[] { ',', ' ' });
            // The key parameter is added last. Order does not matter here, because SQL Server
            // binds parameters by name.
            parms.Add(new SqlParameter("@__identity", ob.CustomerID));
            stmt += " where [CustomerID] = @__identity";
            bool isInternalTransaction = false;
            if (transaction == null) {
              transaction = SqlDb.BeginTransaction();
              isInternalTransaction = true;
            }
            try {
              if (dbUpdate) {
                MultiDb.ExecuteCommand(stmt, transaction, parms.ToArray());
              }
              if (isInternalTransaction) {
                MultiDb.CommitTransaction(transaction);
              }
            }
            catch (Exception e) {
              if (isInternalTransaction) {
                MultiDb.RollbackTransaction(transaction);
              }
              throw;
            }
            finally {
              if (isInternalTransaction) {
                transaction.Dispose();
              }
            }
          }
        }
      }
      else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam) {
        // The DBIsam insert binds values by position rather than by name.
        if (temp == null) {
          DateTime dateTimeNow = DateTime.Now;
          ob.First_Created = dateTimeNow;
          ob.changed = dateTimeNow;
          stmt = "insert into Customers (Lastname,Firstname,Sex,Adress1,Adress2,ZIP,City,State,Country,Phone_Home,Phone_Work,Notes,BirthDate,Health_insurance,First_Created,Changed,Email,HealthInsuranceCompany,CustomerNumber,";
          stmt = stmt.TrimEnd(new char[] { ',', ' ' });
          // There is one ? per listed column. Values are bound by position, so the Add calls below
          // must follow the column list exactly.
          stmt += ") values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,";
          stmt = stmt.TrimEnd(new char[] { ',', ' ' });
          stmt += ") ";
          // As on SQL Server, a transaction is opened here when the caller passed none, so the
          // insert and the select of its key below run together.
          bool isInternalTransaction = false;
          if (transaction == null) {
            transaction = MultiDb.BeginTransaction();
            isInternalTransaction = true;
          }
          try {
            List<OdbcParameter> parms = new List<OdbcParameter>();
            // Unlike on SQL Server, values go in as they are: empty strings stay empty and false
            // stays false, instead of becoming NULL.
            parms.Add(new OdbcParameter("?", ob.LastName));
            parms.Add(new OdbcParameter("?", ob.FirstName));
            parms.Add(new OdbcParameter("?", ob.Sex));
            parms.Add(new OdbcParameter("?", ob.Adress1));
            parms.Add(new OdbcParameter("?", ob.Adress2));
            parms.Add(new OdbcParameter("?", ob.ZIP));
            parms.Add(new OdbcParameter("?", ob.City));
            parms.Add(new OdbcParameter("?", ob.State));
            parms.Add(new OdbcParameter("?", ob.Country));
            parms.Add(new OdbcParameter("?", ob.Phone_Home));
            parms.Add(new OdbcParameter("?", ob.Phone_Work));
            parms.Add(new OdbcParameter("?", ob.Notes));
            parms.Add(new OdbcParameter("?", ob.BirthDate));
            parms.Add(new OdbcParameter("?", ob.Health_insurance));
            parms.Add(new OdbcParameter("?", ob.First_Created));
            parms.Add(new OdbcParameter("?", ob.Changed));
            parms.Add(new OdbcParameter("?", ob.Email));
            parms.Add(new OdbcParameter("?", ob.HealthInsuranceCompany));
            parms.Add(new OdbcParameter("?", ob.CustomerNumber));
            // The cast succeeds through array covariance, since OdbcParameter derives from
            // DbParameter.
            MultiDb.ExecuteCommand(stmt, transaction, (DbParameter[])parms.ToArray());

            // The new ID is taken as the highest CustomerID after the insert, within the same
            // transaction, so no other insert can come between them.
            ob.CustomerID = Convert.ToInt32(MultiDb.ExecuteScalar("select max(CustomerID) from Customers", transaction));
            if (isInternalTransaction) {
              MultiDb.CommitTransaction(transaction);
            }
          }
          catch (Exception e) {
            if (isInternalTransaction) {
              MultiDb.RollbackTransaction(transaction);
            }
            throw;
          }
          finally {
            if (isInternalTransaction) {
              transaction.Dispose();
            }
          }
        }
        else {
          // Uses the same field-by-field comparison as on SQL Server, but with positional ?
          // parameters, each added in the same order as its clause. This path opens no transaction
          // of its own and runs in whatever transaction the caller passed. Because the Changed
          // clause is always appended, parms is never empty and an update is sent on every save of
          // an existing row. Example: with no edits, the statement is "update Customers set
          // Changed = ? where CustomerID = ?", bound to the current time and the key.
          List<OdbcParameter> parms = new List<OdbcParameter>();
          stmt = "update Customers set ";
          if (temp.LastName != ob.LastName) {
            stmt += "Lastname = ?, ";
            parms.Add(new OdbcParameter("?", ob.LastName));
          }
          if (temp.FirstName != ob.FirstName) {
            stmt += "Firstname = ?, ";
            parms.Add(new OdbcParameter("?", ob.FirstName));
          }
          if (temp.Sex != ob.Sex) {
            stmt += "Sex = ?, ";
            parms.Add(new OdbcParameter("?", ob.Sex));
          }
          if (temp.Adress1 != ob.Adress1) {
            stmt += "Adress1 = ?, ";
            parms.Add(new OdbcParameter("?", ob.Adress1));
          }
          if (temp.Adress2 != ob.Adress2) {
            stmt += "Adress2 = ?, ";
            parms.Add(new OdbcParameter("?", ob.Adress2));
          }
          if (temp.ZIP != ob.ZIP) {
            stmt += "Zip = ?, ";
            parms.Add(new OdbcParameter("?", ob.ZIP));
          }
          if (temp.City != ob.City) {
            stmt += "City = ?, ";
            parms.Add(new OdbcParameter("?", ob.City));
          }
          if (temp.State != ob.State) {
            stmt += "State = ?, ";
            parms.Add(new OdbcParameter("?", ob.State));
          }
          if (temp.Country != ob.Country) {
            stmt += "Country = ?, ";
            parms.Add(new OdbcParameter("?", ob.Country));
          }
          if (temp.Phone_Home != ob.Phone_Home) {
            stmt += "Phone_Home = ?, ";
            parms.Add(new OdbcParameter("?", ob.Phone_Home));
          }
          if (temp.Phone_Work != ob.Phone_Work) {
            stmt += "Phone_Work = ?, ";
            parms.Add(new OdbcParameter("?", ob.Phone_Work));
          }
          if (temp.Notes != ob.Notes) {
            stmt += "Notes = ?, ";
            parms.Add(new OdbcParameter("?", ob.Notes));
          }
          if (temp.BirthDate != ob.BirthDate) {
            stmt += "BirthDate = ?, ";
            parms.Add(new OdbcParameter("?", ob.BirthDate));
          }
          if (temp.Health_insurance != ob.Health_insurance) {
            stmt += "Health_insurance = ?, ";
            parms.Add(new OdbcParameter("?", ob.Health_insurance));
          }
          // first_Created is never modified
          DateTime dateTimeNow = DateTime.Now;
          // The Changed clause sits between Health_insurance and Email. Its parameter is added at
          // the same point, which keeps the positional order intact.
          stmt += "Changed = ?, ";
          parms.Add(new OdbcParameter("?", dateTimeNow));
          if (temp.Email != ob.Email) {
            stmt += "Email = ?, ";
            parms.Add(new OdbcParameter("?", ob.Email));
          }
          if (temp.HealthInsuranceCompany != ob.HealthInsuranceCompany) {
            stmt += "HealthInsuranceCompany = ?, ";
            parms.Add(new OdbcParameter("?", ob.HealthInsuranceCompany));
          }
          if (temp.CustomerNumber != ob.CustomerNumber) {
            stmt += "CustomerNumber = ?, ";
            parms.Add(new OdbcParameter("?", ob.CustomerNumber));
          }
          bool isModified = false;
          bool dbUpdate = true;

          if (parms.Count > 0 || isModified) {
            stmt = stmt.TrimEnd(new char[] { ',', ' ' });
            // The key is added last because its ? is the last one in the text, inside the where
            // clause.
            parms.Add(new OdbcParameter("?", ob.CustomerID));
            stmt += " where CustomerID = ?";
            try {
              if (dbUpdate) {
                MultiDb.ExecuteCommand(stmt, transaction, (DbParameter[])parms.ToArray());
              }
            }
            catch (Exception e) {
              throw;
            }
            // The object's Changed is updated only after the statement succeeds. Going through the
            // setter raises PropertyChanged before AcceptChanges runs.
            ob.Changed = dateTimeNow;
          }
        }
      }

      // AcceptChanges runs before DataObjectSaved, so handlers of the event see the saved state.
      ob.AcceptChanges();
      ob.OnDataObjectSaved(new EventArgs());
    }

    #region Synchronize methods

    /// <summary>
    /// Deletes a record from the database specified by its id.
    /// </summary>
    /// <param name="objectID">Long value identifying the database record to be deleted.</param>
    public static void Delete(long objectID) {
      // Deletes without a caller transaction.
      Delete(objectID, null);
    }

    /// <summary>
    /// Loading the row first gives Delete(Customer, DbTransaction) an object on which to raise its
    /// Deleting and Deleted events.
    /// </summary>
    public static void Delete(long objectID, DbTransaction transaction) {
      // When no row has this ID, there is nothing to delete.
      Customer ob = GetByID(objectID, transaction);
      if (ob != null) {
        Delete(ob, transaction);
      }
    }

    /// <summary>
    /// Deletes the record represented by the given Customer instance
    /// from the database.
    /// </summary>
    public static void Delete(Customer ob) {
      Delete(ob, null);
    }

    /// <summary>
    /// Raises DataObjectDeleting, then deletes the row by key, opening and committing its own
    /// transaction when none is passed. DataObjectDeleted is raised only after the statement and
    /// any internal commit succeed; on failure the exception propagates and Deleted is not raised.
    /// The object itself is left unchanged, including its CustomerID.
    /// </summary>
    public static void Delete(Customer ob, DbTransaction transaction) {
      ob.OnDataObjectDeleting(new EventArgs());

      bool isInternalTransaction = false;
      if (transaction == null) {
        transaction = MultiDb.BeginTransaction();
        isInternalTransaction = true;
      } 

      try {
        string stmt = string.Empty;
        DbParameter param = null;
      	if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer) {
          // T-SQL accepts DELETE without the FROM keyword.
          stmt = "delete customers where [CustomerID] = @__identity";
          param = new SqlParameter("@__identity", ob.CustomerID);
        }
      	else if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.DBIsam) {
          stmt = "delete from Customers where CustomerID = ?";
          param = new OdbcParameter("?", ob.CustomerID);
        }
        MultiDb.ExecuteCommand(stmt, transaction, param);

      	// As in Save, only a transaction opened here is committed; a caller's transaction stays
      	// open.
      	if (isInternalTransaction) {
          MultiDb.CommitTransaction(transaction);
      	}
      }
      catch (Exception) {
      	if (isInternalTransaction) {
          MultiDb.RollbackTransaction(transaction);
      	}
      	throw;
      }
      finally {
      	if (isInternalTransaction) {
      	  transaction.Dispose();
      	}
      }

      // Runs after the finally block, so an internal transaction is already committed and disposed
      // when handlers see the event.
      ob.OnDataObjectDeleted(new EventArgs());
    }

    #endregion

    #endregion

    #endregion

    #region Data Access For Telerik RadGrid Form

    #region Get all DataTable

    /// <summary>
    /// Runs without a transaction or parameters and returns the first table of the result. Columns
    /// are renamed by alias, so callers read Nachname, Vorname, Geburtsdatum and Kundennummer
    /// instead of the table's column names. Rows are sorted by LastName. Both database types
    /// receive the same SQL text.
    /// </summary>
    public static DataTable GetAllDataTable() {
      DataSet ds = new DataSet();
      ds = MultiDb.ExecuteDataSet(@"SELECT 
                                   CustomerID, 
                                   LastName as Nachname, 
                                   FirstName as Vorname,
                                   Birthdate as Geburtsdatum,
                                   CustomerNumber as Kundennummer
                                   FROM Customers
                                   ORDER BY
                                   LastName");  
      return ds.Tables[0];
    }

    #endregion

    #region Get By ID DataTable 
    /// <summary>
    /// The id is an int, so string.Format writes it into the query text as plain digits. When no
    /// row matches, the result is an empty table with the same columns.
    /// </summary>
    public static DataTable GetByIDDataTable(int id) {

      DataSet ds = new DataSet();
      string sqlQuery = string.Format(@"SELECT 
                                 CustomerID, 
                                 LastName as Nachname, 
                                 FirstName as Vorname,
                                 Birthdate as Geburtsdatum,
                                 CustomerNumber as Kundennummer
                                 FROM Customers
                                 WHERE CustomerID = {0}
                                 ORDER BY
                                 LastName", id);
      ds = MultiDb.ExecuteDataSet(sqlQuery);
      return ds.Tables[0];
    }

    #endregion

    #region Get with Serialnumber filter

    /// <summary>
    /// Returns customers with at least one session where either serial column equals one of the
    /// given serial numbers. GROUP BY on the customer columns returns each customer once, even when
    /// several sessions match. Example: with left "A" and right "B", a customer with one session
    /// whose left serial is A and another whose right serial is B appears in one row.
    /// </summary>
    public static DataTable GetAllDataTable(string serialnumberLeft, string serialnumberRight) {
      DataTable table = null;
      bool leftOk = false;
      bool rightOk = false;

      // A serial number counts as given when it is not the empty string.
      if (serialnumberLeft != string.Empty && serialnumberLeft.Length > 0) {
        leftOk = true;
      }
      if (serialnumberRight != string.Empty && serialnumberRight.Length > 0) {
        rightOk = true;
      }

      // With both values given, the query uses two placeholders in each IN list.
      if (leftOk && rightOk) {
        string sqlQuery = string.Format(@"SELECT 
                                                 Customers.CustomerID, 
                                                 LastName as Nachname, 
                                                 FirstName as Vorname 
                                                 FROM Customers
                                                 INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                                 WHERE Sessions.SerialnumberLeft in ({0}, {1})
                                                 OR Sessions.SerialnumberRight in ({0}, {1})
                                                 GROUP BY 
                                                 Customers.CustomerID,
                                                 LastName,
                                                 FirstName
                                                 ORDER BY
                                                 LastName", SerialnumberPlaceholder(0), SerialnumberPlaceholder(1));
        table = ExecuteSerialnumberQuery(sqlQuery, serialnumberLeft, serialnumberRight);
      }
      else if (leftOk) {
        string sqlQuery = string.Format(@"SELECT 
                                             Customers.CustomerID, 
                                             LastName as Nachname, 
                                             FirstName as Vorname 
                                             FROM Customers
                                             INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                             WHERE Sessions.SerialnumberLeft in ({0})
                                             OR Sessions.SerialnumberRight in ({0})
                                             GROUP BY 
                                             Customers.CustomerID,
                                             LastName,
                                             FirstName                                             
                                             ORDER BY
                                             LastName", SerialnumberPlaceholder(0));
        // Only the left value is bound, so it is matched against both serial columns.
        table = ExecuteSerialnumberQuery(sqlQuery, serialnumberLeft);
      }
      else {
        string sqlQuery = string.Format(@"SELECT 
                                             Customers.CustomerID, 
                                             LastName as Nachname, 
                                             FirstName as Vorname 
                                             FROM Customers
                                             INNER JOIN Sessions on Sessions.CustomerID = Customers.CustomerID
                                             WHERE Sessions.SerialnumberLeft in ({0})
                                             OR Sessions.SerialnumberRight in ({0})
                                             GROUP BY 
                                             Customers.CustomerID,
                                             LastName,
                                             FirstName
                                             ORDER BY
                                             LastName", SerialnumberPlaceholder(0));
        // This branch also runs when neither value is given. In that case the empty right value
        // becomes the filter.
        table = ExecuteSerialnumberQuery(sqlQuery, serialnumberRight);
      }
      return table;
    }

    private static string SerialnumberPlaceholder(int index) {
      if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer) {
        return "@Serialnumber" + index;
      }
      return "?";
    }

    // The serial number list appears twice in the query (left and right column),
    // so positional parameters are bound in that order twice.
    private static DataTable ExecuteSerialnumberQuery(string sqlQuery, params string[] serialnumbers) {
      List<DbParameter> parms = new List<DbParameter>();
      // On SQL Server, one named parameter per value is enough, because each name may appear in
      // both IN lists.
      if (GlobalInfo.DatabaseType == MultiDb.DatabaseType.SQLServer) {
        for (int i = 0; i < serialnumbers.Length; i++) {
          parms.Add(new SqlParameter("@Serialnumber" + i, serialnumbers[i]));
        }
      }
      else {
        // Example with values L and R: the text "in (?, ?) OR ... in (?, ?)" needs four
        // parameters, added as L, R, L, R. With a single value, two parameters are added.
        for (int pass = 0; pass < 2; pass++) {
          foreach (string serialnumber in serialnumbers) {
            parms.Add(new OdbcParameter("?", serialnumber));
          }
        }
      }
      DataTable table = new DataTable();
      // Runs without a transaction. The using block disposes the reader after DataTable.Load has
      // consumed all of its rows.
      using (DbDataReader reader = MultiDb.ExecuteReader(sqlQuery, null, parms.ToArray())) {
        table.Load(reader);
      }
      return table;
    }
    #endregion
    #endregion
  }
}
