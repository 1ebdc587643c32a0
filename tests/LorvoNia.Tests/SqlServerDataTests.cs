/*
 * Checks the data objects and the two command helpers against the old-side database. Customer,
 * Session, Audio and both acoustician classes are saved, read, refreshed and deleted through their
 * static and instance methods. MultiDb and SqlDb are checked for parameter logging, reader access,
 * commit and rollback, and a failing batch. Logged SQL is collected with Db.LogOf, passing a
 * lambda that sets the helper's Log writer and LoggingEnabled flag. Each test starts after
 * MainFormTests.PatchOldDatabase, Db.Clear and Db.Use(SQLServer).
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using LorvoNia.DataObjects;
using LorvoNia.Helpers;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>The data objects and helpers on the old database (the SQL Server stand-in).</summary>
    public class SqlServerDataTests
    {
        public SqlServerDataTests()
        {
            // The first-start patch must run before these tests, so the sessions table has the
            // columns such as ExtParamsLeft that the session test stores.
            MainFormTests.PatchOldDatabase();
            Db.Clear();
            Db.Use(MultiDb.DatabaseType.SQLServer);
        }

        [Fact]
        public void CustomerIsSavedReadUpdatedRefreshedAndDeleted()
        {
            // 5000 characters checks that long notes are stored and read back in full.
            string notes = new string('n', 5000);
            Customer c = new Customer { LastName = "Müller", FirstName = "Anna", BirthDate = new DateTime(1970, 3, 4), Sex = true, Notes = notes };
            Customer.Save(c);
            // Save writes the database-generated ID back into the object.
            Assert.True(c.CustomerID > 0);

            Customer loaded = Customer.GetByID(c.CustomerID);
            Assert.Equal("Müller", loaded.LastName);
            Assert.Equal(new DateTime(1970, 3, 4), loaded.BirthDate);
            Assert.True(loaded.Sex);
            Assert.Equal(notes, loaded.Notes);
            // The creation time read back must match within 5 ms, allowing for precision lost in
            // storage.
            Assert.Equal(c.First_Created.Value, loaded.First_Created.Value, TimeSpan.FromMilliseconds(5));
            // An object fresh from GetByID counts as unmodified.
            Assert.False(loaded.IsModified());

            string log = Db.LogOf((writer, on) => { MultiDb.Log = writer; MultiDb.LoggingEnabled = on; }, () =>
            {
                loaded.City = "Berlin";
                Customer.Save(loaded);
            });
            // An update writes only the changed column, City, and finds the row through the
            // @__identity parameter.
            Assert.Contains("update customers set [City] = @City where [CustomerID] = @__identity", log);
            Assert.Equal("Berlin", Customer.GetByID(c.CustomerID).City);

            Customer other = Customer.GetByID(c.CustomerID);
            other.Email = "anna@example.org";
            other.Save();
            loaded.FirstName = "Local";
            loaded.Refresh();
            // Refresh without an argument takes values changed in the database, such as the other
            // copy's Email, but keeps unsaved local changes like FirstName.
            Assert.Equal("anna@example.org", loaded.Email);
            Assert.Equal("Local", loaded.FirstName);
            // Refresh(true) overwrites local changes as well.
            loaded.Refresh(true);
            Assert.Equal("Anna", loaded.FirstName);

            Customer.Save(new Customer { LastName = "Abel" });
            Assert.Equal(2, Customer.GetAll().Count);
            DataTable all = Customer.GetAllDataTable();
            // The DataTable names the last-name column Nachname and sorts by it, so Abel, saved
            // later, comes first.
            Assert.Equal(new[] { "Abel", "Müller" }, all.Rows.Cast<DataRow>().Select(r => (string)r["Nachname"]));
            Assert.Equal(1, Customer.GetByIDDataTable(c.CustomerID).Rows.Count);

            loaded.Delete();
            // GetByID returns null for an ID that no longer exists.
            Assert.Null(Customer.GetByID(c.CustomerID));
            Assert.Single(Customer.GetAll());
        }

        [Fact]
        public void CustomersAreFoundOnceEachBySerialNumberOnEitherSide()
        {
            Customer zander = new Customer { LastName = "Zander", FirstName = "Zoe" };
            Customer.Save(zander);
            Customer adler = new Customer { LastName = "Adler", FirstName = "Anton" };
            Customer.Save(adler);
            Session.Save(new Session { CustomerID = zander.CustomerID, SerialnumberLeft = "SN-X" });
            Session.Save(new Session { CustomerID = zander.CustomerID, SerialnumberLeft = "SN-X" });
            // Two sessions for one customer carry SN-X on the left, and one for the other customer
            // carries it on the right. The search must check both sides and list each customer
            // once.
            Session.Save(new Session { CustomerID = adler.CustomerID, SerialnumberRight = "SN-X" });

            DataTable found = Customer.GetAllDataTable("SN-X", "");
            // The result holds only the ID and the two name columns.
            Assert.Equal(new[] { "CustomerID", "Nachname", "Vorname" }, found.Columns.Cast<DataColumn>().Select(col => col.ColumnName));
            // Rows are sorted by last name, so Adler comes first although saved later.
            Assert.Equal(new[] { "Adler|Anton", "Zander|Zoe" }, found.Rows.Cast<DataRow>().Select(r => r["Nachname"] + "|" + r["Vorname"]));
            Assert.Equal(zander.CustomerID, found.Rows[1]["CustomerID"]);
            Assert.Empty(Customer.GetAllDataTable("SN-NONE", "").Rows);
        }

        [Fact]
        public void SessionIsSavedAndFoundByCustomerWithPanRecordsOnly()
        {
            string extParams = new string('e', 4500);
            // RightFeModeP4 is null to check a nullable column. The 4500-character ExtParamsLeft
            // checks that a long value is stored in full.
            Session pan = new Session { CustomerID = 7, SessionName = "Fit", Date = new DateTime(2021, 5, 6, 7, 8, 9), LeftFeModeP1 = 3, RightFeModeP4 = null, ExtParamsLeft = extParams, AcousticianID = 2 };
            Session.Save(pan);
            Session other = new Session { CustomerID = 7, SessionName = "Old", IsPanRecord = false };
            Session.Save(other);
            // IDs grow in save order.
            Assert.True(pan.SessionID > 0 && other.SessionID > pan.SessionID);

            Session loaded = Session.GetByID(pan.SessionID);
            Assert.Equal(new DateTime(2021, 5, 6, 7, 8, 9), loaded.Date);
            Assert.Equal(3, loaded.LeftFeModeP1);
            Assert.Null(loaded.RightFeModeP4);
            Assert.Equal(extParams, loaded.ExtParamsLeft);
            Assert.Equal(2, loaded.AcousticianID);

            // GetByCustomerID leaves out the session saved with IsPanRecord = false, while GetAll
            // returns both.
            Assert.Equal(new[] { pan.SessionID }, Session.GetByCustomerID(7).Select(s => s.SessionID));
            Assert.Equal(2, Session.GetAll().Count);

            loaded.Notes = "changed";
            loaded.AcousticianID = null;
            Session.Save(loaded);
            // Refreshing the first object picks up both the new Notes and the cleared
            // AcousticianID, so saving a null writes the null rather than skipping it.
            pan.Refresh();
            Assert.Equal("changed", pan.Notes);
            Assert.Null(pan.AcousticianID);

            Session.Delete(other.SessionID);
            Assert.Null(Session.GetByID(other.SessionID));
        }

        [Fact]
        public void AudioIsSavedUpdatedFoundByCustomerAndDeleted()
        {
            Audio a = new Audio { CustomerID = 4, DataLeft = "LL1000=25", Changed = new DateTime(2020, 1, 2) };
            Audio.Save(a);
            Assert.True(a.ID > 0);
            Assert.Equal("LL1000=25", Audio.GetByID(a.ID).DataLeft);
            Assert.Equal(a.ID, Audio.GetByCustomerID(4).ID);
            // GetByCustomerID returns null when the customer has no audio record.
            Assert.Null(Audio.GetByCustomerID(5));

            a.Coment = "checked";
            a.Save();
            Audio loaded = Audio.GetByID(a.ID);
            Assert.Equal("checked", loaded.Coment);
            // Saving the comment leaves Changed at the value it was given, so this Save does not
            // overwrite it.
            Assert.Equal(new DateTime(2020, 1, 2), loaded.Changed);

            loaded.DataRight = "US2000=40";
            a.Refresh();
            // The unsaved DataRight change on the other copy does not affect a, whose Refresh
            // keeps the saved comment.
            Assert.Equal("checked", a.Coment);
            a.Delete();
            Assert.Empty(Audio.GetAll());
        }

        [Fact]
        public void AcousticiansAreSavedThroughBothClasses()
        {
            // Acoustician and AcousticianObjectSQL read and write the same rows, so a change saved
            // through one class shows up in the other.
            Acoustician a = new Acoustician { Lastname = "Ohr", Firstname = "Otto", ZIP = "12345", City = "Hamburg" };
            Acoustician.Save(a);
            Assert.True(a.AcousticianID > 0);
            Acoustician loaded = Acoustician.GetByID(a.AcousticianID);
            Assert.Equal("12345", loaded.ZIP);
            Assert.Equal("Hamburg", loaded.City);

            AcousticianObjectSQL sql = AcousticianObjectSQL.GetByID(a.AcousticianID);
            Assert.Equal("Ohr", sql.Lastname);
            sql.Street = "Hauptstr. 1";
            AcousticianObjectSQL.Save(sql);
            loaded.Refresh();
            Assert.Equal("Hauptstr. 1", loaded.Street);

            AcousticianObjectSQL second = new AcousticianObjectSQL { Lastname = "Hör", Firstname = "Hanna" };
            AcousticianObjectSQL.Save(second);
            Assert.True(second.AcousticianID > a.AcousticianID);
            DataTable table = AcousticianObjectSQL.GetAcousticiansDataTable();
            // The order is not alphabetical: Ohr, saved first, comes before Hör.
            Assert.Equal(new[] { "Ohr", "Hör" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Lastname"]));
            Assert.Equal(2, Acoustician.GetAcousticiansDataTable().Rows.Count);

            AcousticianObjectSQL.Delete(second.AcousticianID);
            Acoustician.Delete(a.AcousticianID);
            Assert.Empty(AcousticianObjectSQL.GetAll());
        }

        [Fact]
        public void MultiDbRunsCommandsInAndOutsideTransactionsAndLogsThem()
        {
            string log = Db.LogOf((writer, on) => { MultiDb.Log = writer; MultiDb.LoggingEnabled = on; }, () =>
            {
                Assert.Equal(1, MultiDb.ExecuteCommand("insert into customers ([LastName], [Sex]) values (@Name, @Sex)",
                    new SqlParameter("@Name", "O'Brien"), new SqlParameter("@Sex", true)));
            });
            // The log shows each parameter as a set statement with its value inlined: a string in
            // quotes as given, and a bool as 1.
            Assert.Contains("set @Name = 'O'Brien'", log);
            Assert.Contains("set @Sex = 1", log);

            DbTransaction rolledBack = MultiDb.BeginTransaction();
            // The transaction's connection is kept so its state can be checked after the
            // transaction ends.
            DbConnection rolledBackConnection = rolledBack.Connection;
            MultiDb.ExecuteCommand("insert into customers ([LastName]) values ('Temp')", rolledBack);
            // The count inside the transaction includes the uncommitted row: the earlier insert
            // plus Temp makes 2.
            Assert.Equal(2, Convert.ToInt32(MultiDb.ExecuteScalar("select count(*) from customers", rolledBack)));
            using (DbDataReader reader = MultiDb.ExecuteReader("select [LastName] from customers order by [CustomerID]", rolledBack))
            {
                Assert.True(reader.Read() && reader.Read());
                Assert.Equal("Temp", reader.GetString(0));
            }
            MultiDb.RollbackTransaction(rolledBack);
            // Rollback also closes the transaction's connection.
            Assert.Equal(ConnectionState.Closed, rolledBackConnection.State);
            // Outside the transaction, only the row from the logged insert is left.
            Assert.Equal(1, Convert.ToInt32(MultiDb.ExecuteScalar("select count(*) from customers")));

            DbTransaction committed = MultiDb.BeginTransaction();
            DbConnection committedConnection = committed.Connection;
            // The update has no where clause, so it changes every row, here the single one.
            MultiDb.ExecuteCommand("update customers set [City] = @City", committed, new SqlParameter("@City", "Köln"));
            DataSet inside = MultiDb.ExecuteDataSet("select * from customers", committed);
            // ExecuteDataSet inside the transaction sees the uncommitted update.
            Assert.Equal("Köln", inside.Tables[0].Rows[0]["City"]);
            MultiDb.CommitTransaction(committed);
            // Commit closes the connection too.
            Assert.Equal(ConnectionState.Closed, committedConnection.State);

            using (DbDataReader reader = MultiDb.ExecuteReader("select * from customers where [City] = @City", new SqlParameter("@City", "Köln")))
            {
                Assert.True(reader.Read());
                Assert.Equal("O'Brien", MultiDb.GetReaderValue(reader, "LastName"));
                // IsReaderValueDBNull reports the Email column, never set, as DBNull.
                Assert.True(MultiDb.IsReaderValueDBNull(reader, "Email"));
            }
            // In a DataSet, the Sex column comes back typed as bool.
            Assert.Equal(typeof(bool), MultiDb.ExecuteDataSet("select [Sex] from customers").Tables[0].Columns[0].DataType);
        }

        [Fact]
        public void SqlDbRunsCommandsAndAFailingCommandChangesNothing()
        {
            Assert.Equal("Data Source=127.0.0.1,14331;Initial Catalog=olddb;User ID=sa;Password=sa;Encrypt=false", SqlDb.ConnectionString);
            string log = Db.LogOf((writer, on) => { SqlDb.Log = writer; SqlDb.LoggingEnabled = on; }, () =>
            {
                SqlDb.ExecuteCommand("insert into audio ([CustomerID], [Changed]) values (@Id, @When)",
                    new SqlParameter("@Id", 3), new SqlParameter("@When", new DateTime(2020, 1, 31, 14, 5, 0)));
            });
            // A DateTime parameter is logged as year/month/day with a 24-hour time.
            Assert.Contains("set @When = '2020/01/31 14:05:00'", log);
            Assert.Equal(3, Convert.ToInt32(SqlDb.ExecuteScalar("select [CustomerID] from audio")));
            Assert.Single(SqlDb.ExecuteDataSet("select * from audio").Tables[0].Rows);

            SqlException error = Assert.Throws<SqlException>(() =>
                SqlDb.ExecuteCommand("insert into audio ([CustomerID]) values (9); insert into nowhere values (1)"));
            // The SqlException message carries the underlying error text.
            Assert.Contains("no such table: nowhere", error.Message);
            Assert.Equal(1, Convert.ToInt32(SqlDb.ExecuteScalar("select count(*) from audio")));

            SqlTransaction rolledBack = SqlDb.BeginTransaction();
            SqlConnection connection = rolledBack.Connection;
            SqlDb.RollbackTransaction(rolledBack);
            // Rolling back a transaction that ran no command still closes its connection.
            Assert.Equal(ConnectionState.Closed, connection.State);

            SqlTransaction transaction = SqlDb.BeginTransaction();
            connection = transaction.Connection;
            SqlDb.ExecuteCommand("delete audio where [CustomerID] = @Id", transaction, new SqlParameter("@Id", 3));
            using (SqlDataReader reader = SqlDb.ExecuteReader("select count(*) as n from audio", transaction))
            {
                reader.Read();
                // Inside the transaction the count is already 0, and GetReaderValue must return it
                // as an int for this equality to hold.
                Assert.Equal(0, SqlDb.GetReaderValue(reader, "n"));
            }
            SqlDb.CommitTransaction(transaction);
            // Commit closes the connection, and the delete stays in effect afterwards.
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Empty(SqlDb.ExecuteDataSet("select * from audio").Tables[0].Rows);
        }
    }
}
