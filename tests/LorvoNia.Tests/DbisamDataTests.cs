/*
 * xUnit tests that drive the program's data objects and the MultiDb and MyDBISAMDb helpers against
 * a SQLite file reached through ODBC, and check each save, load, update, refresh and delete by
 * reading the rows back. Logged SQL is checked through Db.LogOf. Db.LogOf is handed a setter for a
 * helper's Log writer and LoggingEnabled flag plus the action to watch, and returns the text the
 * asserts search. Two tests swap the static MyDBISAMDb.ConnectionString and restore it in a
 * finally block. xUnit runs the tests of one class one after another, so no other test here meets
 * the swapped value.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LorvoNia.DataObjects;
using LorvoNia.Helpers;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>The data objects and helpers on the new database (the DBISAM stand-in).</summary>
    public class DbisamDataTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test; asserts such
        /// as Single, Empty and the exact ID lists need the tables empty at this point.
        /// </summary>
        public DbisamDataTests()
        {
            Db.Clear();
            Db.Use(MultiDb.DatabaseType.DBIsam);
        }

        [Fact]
        public void CustomerIsSavedUpdatedWithAChangeStampRefreshedAndDeleted()
        {
            Customer first = new Customer { LastName = "Neu", FirstName = "Nina", BirthDate = new DateTime(1980, 1, 2), Sex = true };
            Customer.Save(first);
            Customer second = new Customer { LastName = "Abel" };
            second.Save();
            // Both the static and the instance Save give the object its new ID, and the IDs grow
            // in save order.
            Assert.True(second.CustomerID > first.CustomerID && first.CustomerID > 0);

            Customer loaded = Customer.GetByID(first.CustomerID);
            Assert.Equal("Nina", loaded.FirstName);
            Assert.Equal(new DateTime(1980, 1, 2), loaded.BirthDate);
            Assert.True(loaded.Sex);
            DateTime? stampBefore = loaded.Changed;

            string log = Db.LogOf((writer, on) => { MultiDb.Log = writer; MultiDb.LoggingEnabled = on; }, () =>
            {
                loaded.City = "Bonn";
                Customer.Save(loaded);
            });
            // The set clause names only City, the one changed field, plus the Changed stamp, and
            // the row is found by its ID.
            Assert.Contains("update Customers set City = ?, Changed = ? where CustomerID = ?", log);
            Customer updated = Customer.GetByID(first.CustomerID);
            Assert.Equal("Bonn", updated.City);
            Assert.True(updated.Changed > stampBefore);
            // The stamp written to the row is also put on the saved object, within a second of the
            // stored one.
            Assert.Equal(loaded.Changed.Value, updated.Changed.Value, TimeSpan.FromSeconds(1));

            first.Email = "local@example.org";
            // Refresh takes the saved City from the row but, as asserted, leaves the unsaved Email
            // on the object.
            first.Refresh();
            Assert.Equal("Bonn", first.City);
            Assert.Equal("local@example.org", first.Email);

            // The data table uses the German column names, and its rows come sorted by last name:
            // Abel comes first, though Neu was saved first.
            Assert.Equal(new[] { "Abel", "Neu" }, Customer.GetAllDataTable().Rows.Cast<DataRow>().Select(r => (string)r["Nachname"]));
            Assert.Equal("Nina", Customer.GetByIDDataTable(first.CustomerID).Rows[0]["Vorname"]);

            Customer.Delete(second.CustomerID);
            Assert.Equal(new[] { first.CustomerID }, Customer.GetAll().Select(c => c.CustomerID));
        }

        [Fact]
        public void SavesInACallersTransactionAreUndoneByItsRollbackAndNoConnectionStaysOpen()
        {
            // Counted before any save, so the later check shows that saves without a transaction
            // leave no extra handle on the database file.
            int openBefore = OpenDatabaseFiles();
            Customer kept = new Customer { LastName = "Alt" };
            Customer.Save(kept);
            Audio audio = new Audio { CustomerID = kept.CustomerID };
            Audio.Save(audio);
            Assert.Equal(1, Convert.ToInt32(MultiDb.ExecuteScalar("select count(*) from Audio")));
            Assert.Single(MultiDb.ExecuteDataSet("select * from Customers").Tables[0].Rows);
            Assert.Equal(openBefore, OpenDatabaseFiles());

            DbTransaction transaction = MultiDb.BeginTransaction();
            // Taken before the rollback so its state can be checked once the transaction is over.
            DbConnection connection = transaction.Connection;
            Customer added = new Customer { LastName = "Neu" };
            Customer.Save(added, transaction);
            kept.City = "Bonn";
            Customer.Save(kept, transaction);
            audio.Coment = "changed";
            Audio.Save(audio, transaction);
            Audio.Save(new Audio { CustomerID = added.CustomerID }, transaction);
            Session.Save(new Session { CustomerID = added.CustomerID, SessionName = "S" }, transaction);
            Acoustician.Save(new Acoustician { Lastname = "Ohr" }, transaction);
            // Reads through the same transaction see its uncommitted insert: Alt plus Neu make 2.
            Assert.Equal(2, Customer.GetAll(transaction).Count);
            // One rollback undoes the inserts and updates of all four object types and closes the
            // transaction's connection.
            MultiDb.RollbackTransaction(transaction);

            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Equal("Alt", Customer.GetAll().Single().LastName);
            // A City that was never set reads back as an empty string, not null.
            Assert.Equal("", Customer.GetByID(kept.CustomerID).City);
            Assert.Equal("", Audio.GetAll().Single().Coment);
            Assert.Empty(Session.GetAll());
            Assert.Empty(Acoustician.GetAll());
        }

        /// <summary>How many files of this process are the tests' new database.</summary>
        private static int OpenDatabaseFiles()
        {
            // ls -l shows each open descriptor of this process as a link to its target, so a
            // handle on the file gives a line ending in /newdb.sqlite; this needs the /proc file
            // system, as on Linux.
            Process ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
            string files = ls.StandardOutput.ReadToEnd();
            ls.WaitForExit();
            // Only exact endings count, so patch.sqlite or a journal file next to newdb.sqlite is
            // not counted.
            return files.Split('\n').Count(line => line.EndsWith("/newdb.sqlite"));
        }

        [Fact]
        public void SessionsAreSavedWithTheirAcousticianAndFoundByCustomerAsPanRecords()
        {
            Session pan = new Session { CustomerID = 3, SessionName = "Fit", AcousticianID = 9, Date = new DateTime(2022, 2, 3, 4, 5, 6), ExtParamsRight = "p=1", SerialnumberLeft = "SN-L" };
            Session.Save(pan);
            // Old is saved with IsPanRecord false and is left out of GetByCustomerID, while Fit,
            // which doesn't set it, is found, so a new session counts as a pan record; Other
            // belongs to customer 4.
            Session.Save(new Session { CustomerID = 3, SessionName = "Old", IsPanRecord = false });
            Session.Save(new Session { CustomerID = 4, SessionName = "Other" });

            Session loaded = Session.GetByID(pan.SessionID);
            Assert.Equal(9, loaded.AcousticianID);
            Assert.Equal(new DateTime(2022, 2, 3, 4, 5, 6), loaded.Date);
            Assert.Equal("p=1", loaded.ExtParamsRight);
            // LeftFeModeP1 was never set and reads back as -1.
            Assert.Equal(-1, loaded.LeftFeModeP1);
            Assert.Equal(new[] { "Fit" }, Session.GetByCustomerID(3).Select(s => s.SessionName));

            loaded.Notes = "checked";
            loaded.LeftFeModeP2 = null;
            loaded.AcousticianID = 4;
            loaded.Save();
            // pan is a separate object from loaded, so the changes saved through loaded reach it
            // only by this Refresh; the null given to LeftFeModeP2 comes back as null.
            pan.Refresh(true);
            Assert.Equal("checked", pan.Notes);
            Assert.Equal(4, pan.AcousticianID);
            Assert.Null(pan.LeftFeModeP2);

            pan.Delete();
            Assert.Equal(2, Session.GetAll().Count);
        }

        [Fact]
        public void AudioAndAcousticiansAreSavedUpdatedAndDeleted()
        {
            Audio audio = new Audio { CustomerID = 8, DataLeft = "LL1000=25", Changed = new DateTime(2021, 1, 1) };
            Audio.Save(audio);
            // GetByCustomerID gives a single Audio here, not a list.
            Assert.Equal("LL1000=25", Audio.GetByCustomerID(8).DataLeft);
            audio.DataRightAC3 = "BC500=30";
            audio.Save();
            Assert.Equal("BC500=30", Audio.GetByID(audio.ID).DataRightAC3);
            Audio.Delete(audio.ID);
            // A deleted ID gives null from GetByID.
            Assert.Null(Audio.GetByID(audio.ID));

            // Non-ASCII text such as Köln must survive the round trip.
            Acoustician a = new Acoustician { Lastname = "Ohr", ZIP = "5000", City = "Köln", CompanyName = "Hörwelt" };
            Acoustician.Save(a);
            Acoustician loaded = Acoustician.GetByID(a.AcousticianID);
            Assert.Equal("5000", loaded.ZIP);
            Assert.Equal("Köln", loaded.City);
            loaded.PhoneMobile = "0170";
            Acoustician.Save(loaded);
            a.Refresh();
            Assert.Equal("0170", a.PhoneMobile);
            // Unlike the customer tables, this data table keeps the English column name Lastname.
            Assert.Equal("Ohr", Acoustician.GetAcousticiansDataTable().Rows[0]["Lastname"]);
            a.Delete();
            Assert.Empty(Acoustician.GetAll());
        }

        [Fact]
        public void PersonsObjectWorksOnTheNewCustomersTable()
        {
            // PersonsObject keeps Sex as a number where Customer keeps a bool, yet both read the
            // same Customers rows, as the Customer.GetByID check further down shows.
            PersonsObject p = new PersonsObject { Lastname = "Person", Firstname = "Paula", Zip = "10115", Sex = 1, BirthDate = new DateTime(1990, 5, 6) };
            PersonsObject.Save(p);
            Assert.True(p.CustomerID > 0);
            PersonsObject loaded = PersonsObject.GetByID(p.CustomerID);
            Assert.Equal("10115", loaded.Zip);
            Assert.Equal(1, loaded.Sex);
            Assert.Equal(new DateTime(1990, 5, 6), loaded.BirthDate);

            DateTime before = DateTime.Now.AddSeconds(-1);
            loaded.City = "Berlin";
            PersonsObject.Save(loaded);
            // The stamp set on saving must be no older than one second before the save started.
            Assert.True(loaded.Changed >= before);
            p.Refresh();
            Assert.Equal("Berlin", p.City);
            Assert.Equal("Paula", Customer.GetByID(p.CustomerID).FirstName);

            Assert.Single(PersonsObject.GetAll());
            Assert.Equal("Person", PersonsObject.GetAllDataTable().Rows[0]["Nachname"]);
            Assert.Equal("Paula", PersonsObject.GetByIDDataTable(p.CustomerID).Rows[0]["Vorname"]);
            PersonsObject.Delete(p.CustomerID);
            Assert.Empty(PersonsObject.GetAll());
        }

        [Fact]
        public void PersonsAreFoundOnceEachBySerialNumberOnEitherSide()
        {
            PersonsObject zander = new PersonsObject { Lastname = "Zander", Firstname = "Zoe" };
            PersonsObject.Save(zander);
            PersonsObject adler = new PersonsObject { Lastname = "Adler", Firstname = "Anton" };
            PersonsObject.Save(adler);
            Session.Save(new Session { CustomerID = zander.CustomerID, SerialnumberLeft = "SN-X" });
            Session.Save(new Session { CustomerID = zander.CustomerID, SerialnumberLeft = "SN-X" });
            Session.Save(new Session { CustomerID = adler.CustomerID, SerialnumberRight = "SN-X" });

            // Zander's two sessions with SN-X on the left still give one row, and Adler's SN-X on
            // the right is found too. The rows come sorted by Nachname, with just three columns.
            DataTable found = PersonsObject.GetAllDataTable("SN-X", "SN-Y");
            Assert.Equal(new[] { "CustomerID", "Nachname", "Vorname" }, found.Columns.Cast<DataColumn>().Select(col => col.ColumnName));
            Assert.Equal(new[] { "Adler|Anton", "Zander|Zoe" }, found.Rows.Cast<DataRow>().Select(r => r["Nachname"] + "|" + r["Vorname"]));
            Assert.Equal(zander.CustomerID, Convert.ToInt32(found.Rows[1]["CustomerID"]));
            // Neither an empty serial number nor an unknown one finds a row, though every session
            // here was saved without a serial number on one side.
            Assert.Empty(PersonsObject.GetAllDataTable("", "SN-NONE").Rows);
        }

        [Fact]
        public void MyDBISAMDbRunsCommandsAndLogsThem()
        {
            string log = Db.LogOf((writer, on) => { MyDBISAMDb.Log = writer; MyDBISAMDb.LoggingEnabled = on; }, () =>
            {
                // ExecuteCommand returns the count of rows the insert touched.
                Assert.Equal(1, MyDBISAMDb.ExecuteCommand("insert into Customers (Lastname, Sex, BirthDate) values (?, ?, ?)",
                    new OdbcParameter("?", "O'Neil"), new OdbcParameter("?", true), new OdbcParameter("?", new DateTime(2000, 2, 3))));
            });
            // The log lists each parameter with its value in quotes, and the apostrophe in O'Neil
            // is left as it is.
            Assert.Contains("set ? = 'O'Neil'", log);
            Assert.Contains("insert into Customers (Lastname, Sex, BirthDate) values (?, ?, ?)", log);

            // GetSqlParamString turns a value into literal SQL text; the query runs and finds the
            // row, so the literal copes with the apostrophe.
            Assert.Equal("O'Neil", MyDBISAMDb.ExecuteScalar("select Lastname from Customers where Lastname = " + MyDBISAMDb.GetSqlParamString("O'Neil")));
            using (OdbcDataReader reader = MyDBISAMDb.ExecuteReader("select * from Customers"))
            {
                Assert.True(reader.Read());
                // Sex was stored from a bool and comes back as the bool true; Email was never
                // inserted, so it reads as DBNull.
                Assert.Equal(true, MyDBISAMDb.GetReaderValue(reader, "Sex"));
                Assert.True(MyDBISAMDb.IsReaderValueDBNull(reader, "Email"));
            }
            DataTable table = MyDBISAMDb.ExecuteDataSet("select BirthDate from Customers").Tables[0];
            Assert.Equal(new DateTime(2000, 2, 3), table.Rows[0][0]);
            // A statement on an unknown table throws OdbcException instead of returning a count.
            Assert.Throws<OdbcException>(() => MyDBISAMDb.ExecuteCommand("delete from Nowhere"));
        }

        [Fact]
        public void CanConnectTellsWhetherTheDatabaseOpens()
        {
            Assert.True(MyDBISAMDb.CanConnect());
            string saved = MyDBISAMDb.ConnectionString;
            MyDBISAMDb.ConnectionString = "Driver=NoSuchDriver;Database=newdb.sqlite";
            try
            {
                // A connection string naming a driver that doesn't exist must give false rather
                // than throw; the finally block puts the working string back for the other tests.
                Assert.False(MyDBISAMDb.CanConnect(2));
            }
            finally
            {
                MyDBISAMDb.ConnectionString = saved;
            }
        }

        [Fact]
        public void PatchDataBaseAddsTheMissingColumnsOnceAndMarksTheConfiguration()
        {
            string file = Path.GetFullPath("patch.sqlite");
            // File.Delete doesn't throw when the file is missing, so each run starts without a
            // file left by an earlier run.
            File.Delete(file);
            string saved = MyDBISAMDb.ConnectionString;
            MyDBISAMDb.ConnectionString = "Driver=SQLite3;Database=" + file;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The DBPatched mark is removed from the program's saved configuration, so the later
            // checks see only a mark this test's patch writes.
            config.AppSettings.Settings.Remove("DBPatched");
            config.Save(ConfigurationSaveMode.Modified);
            try
            {
                MyDBISAMDb.PatchDataBase();
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // With no tables in the file, the patch creates none, because the create
                // statements below succeed, and it writes no mark.
                Assert.Null(config.AppSettings.Settings["DBPatched"]);

                MyDBISAMDb.ExecuteCommand("create table Audio (ID INTEGER PRIMARY KEY, CustomerID INTEGER)");
                MyDBISAMDb.ExecuteCommand("create table Sessions (SessionID INTEGER PRIMARY KEY, CustomerID INTEGER)");
                MyDBISAMDb.ExecuteCommand("create table Customers (CustomerID INTEGER PRIMARY KEY, Lastname VARCHAR(100))");

                MyDBISAMDb.PatchDataBase();
                string[] columns = Columns();
                // The three tables were created with six columns in all, so 25 now means the patch
                // added 19.
                Assert.Equal(25, columns.Length);
                Assert.Contains("Sessions.IsPanRecord", columns);
                Assert.Contains("Audio.DataRightAC3", columns);
                Assert.Contains("Customers.CustomerNumber", columns);
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                Assert.Equal("true", config.AppSettings.Settings["DBPatched"].Value);

                MyDBISAMDb.PatchDataBase();
                // A third run changes no column, and the list keeps the same order.
                Assert.Equal(columns, Columns());
            }
            finally
            {
                MyDBISAMDb.ConnectionString = saved;
            }
        }

        private static string[] Columns()
        {
            return new[] { "Audio", "Sessions", "Customers" }
                .SelectMany(t => MyDBISAMDb.ExecuteDataSet("pragma table_info(" + t + ")").Tables[0].Rows.Cast<DataRow>().Select(r => t + "." + r["name"]))
                .ToArray();
        }
    }
}
