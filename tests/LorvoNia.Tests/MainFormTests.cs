/*
 * Drives the main window end to end. Each test builds a MainForm, shows it, finds its grids by
 * control name, clicks its buttons, and then checks the dialogs shown and the rows on each
 * database side. The constructor first makes sure one MainForm has started once in this process,
 * then calls Db.Clear. It saves three old-side (SQLServer) customers, giving two of them audio and
 * session records, and one new-side (DBIsam) customer. Transfer copies the ticked rows of
 * gvSQLServer, with their audio and session records, to the new side. Each copy gets a new ID
 * there.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorvoNia.DataObjects;
using LorvoNia.Helpers;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>The main window's jobs, through MainForm as Program creates it.</summary>
    public class MainFormTests
    {
        /// <summary>
        /// Static, so it is shared by every test instance in the process. xUnit creates a new
        /// instance per test, and this flag keeps the first-start work from running again.
        /// </summary>
        private static bool patched;

        /// <summary>The first start of the main window patches the old database.</summary>
        internal static void PatchOldDatabase()
        {
            if (!patched)
            {
                // Opening and disposing a MainForm once is what adds the session columns that
                // StartPatchesOnceAndLoadsBothGrids checks. SqlServerDataTests calls this method
                // too, for the same columns.
                new Ui().Run(() => new MainForm().Dispose());
                // The flag is set only after the form has run without throwing, so a failed first
                // start is tried again by the next test.
                patched = true;
            }
        }

        /// <summary>
        /// CustomerIDs of the first two seeded old-side customers. The third customer's ID is not
        /// kept.
        /// </summary>
        private int anna, bob;

        public MainFormTests()
        {
            PatchOldDatabase();
            Db.Clear();
            Db.Use(MultiDb.DatabaseType.SQLServer);
            // Saving fills in CustomerID, and Add returns it so the audio and session records
            // below can point to the customer.
            anna = Add(new Customer { LastName = "Müller", FirstName = "Anna", BirthDate = new DateTime(1970, 3, 4) });
            bob = Add(new Customer { LastName = "Smith", FirstName = "Bob" });
            Add(new Customer { LastName = "Zander", FirstName = "Carl" });
            Audio.Save(new Audio { CustomerID = anna, DataLeft = "LL1000=25" });
            Audio.Save(new Audio { CustomerID = bob, DataLeft = "LL500=30" });
            // Only this session has an AcousticianID, which lets the transfer test check that the
            // copy clears it.
            Session.Save(new Session { CustomerID = anna, SessionName = "A1", AcousticianID = 5 });
            Session.Save(new Session { CustomerID = anna, SessionName = "A2", IsPanRecord = false });
            Session.Save(new Session { CustomerID = bob, SessionName = "B1" });
            Db.Use(MultiDb.DatabaseType.DBIsam);
            // This is the single row gvDBIsam shows and the one customer counted in
            // TransferWithNothingTickedWritesNothing.
            Add(new Customer { LastName = "Neu", FirstName = "Nina" });
        }

        private static int Add(Customer c)
        {
            Customer.Save(c);
            return c.CustomerID;
        }

        private static RadGridView Grid(Form form, string name)
        {
            // Controls.Find with true searches nested controls, and Single throws if the name is
            // missing or appears twice.
            return (RadGridView)form.Controls.Find(name, true).Single();
        }

        private static DataGridView View(RadGridView grid)
        {
            // The DataGridView inside the RadGridView is what the tests check for visible and
            // editable columns.
            return grid.Controls.OfType<DataGridView>().Single();
        }

        private static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true).Single()).PerformClick();
        }

        private static string[] VisibleHeaders(RadGridView grid)
        {
            return grid.Columns.Where(c => c.IsVisible).Select(c => c.HeaderText).ToArray();
        }

        [Fact]
        public void StartPatchesOnceAndLoadsBothGrids()
        {
            Ui ui = new Ui();
            ui.Run(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    RadGridView old = Grid(form, "gvSQLServer");
                    // The old grid shows four translated headers, and Import is its only editable
                    // column.
                    Assert.Equal(new[] { "Last Name", "First Name", "Date of birth", "Import" }, VisibleHeaders(old));
                    Assert.Equal(new[] { "Import" }, old.Columns.Where(c => !c.ReadOnly).Select(c => c.Name));
                    Assert.Equal(new[] { "Müller", "Smith", "Zander" }, old.MasterTemplate.Rows.Select(r => ((Customer)r.DataBoundItem).LastName));
                    // The Import tick starts as null, not false.
                    Assert.Null(old.MasterTemplate.Rows[0].Cells["Import"].Value);

                    DataGridView view = View(old);
                    // The inner view shows the same four columns.
                    Assert.Equal(4, view.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible));
                    Assert.True(view.Columns["LastName"].ReadOnly);
                    Assert.False(view.ReadOnly || view.Columns["Import"].ReadOnly);
                    // A tick the user commits in the view reaches the row's Import cell.
                    view.Rows[1].Cells["Import"].Value = true;
                    Assert.Equal(true, old.MasterTemplate.Rows[1].Cells["Import"].Value);

                    RadGridView neu = Grid(form, "gvDBIsam");
                    Assert.Equal(new[] { "Last Name", "First Name", "Date of birth" }, VisibleHeaders(neu));
                    // The new-side grid has no Import column and every column is read-only.
                    Assert.All(neu.Columns, c => Assert.True(c.ReadOnly));
                    Assert.Equal("Neu", ((Customer)neu.MasterTemplate.Rows.Single().DataBoundItem).LastName);
                    Assert.True(View(neu).Columns.Cast<DataGridViewColumn>().All(c => c.ReadOnly));
                }
            });
            // No dialog appeared, so neither the grid loads nor the start-up patch reported an
            // error.
            Assert.Empty(ui.Seen);
            Db.Use(MultiDb.DatabaseType.SQLServer);
            // This was the second start: the first added the columns, and this one met no error.
            Assert.All(new[] { "ExtParamsLeft", "ExtParamsRight", "EvokeIndicators" },
                column => Assert.NotEqual(DBNull.Value, MultiDb.ExecuteScalar("select COL_LENGTH('sessions','" + column + "')")));
        }

        [Fact]
        public void StartShowsAndTracesAnErrorAndStillOpens()
        {
            // With the new database file moved away, loading the DBIsam grid fails. The finally
            // block deletes any newdb.sqlite created in the meantime (File.Delete does nothing if
            // none exists) and then moves the original back.
            File.Move("newdb.sqlite", "newdb.sqlite.away");
            Ui ui = new Ui();
            try
            {
                ui.Run(() =>
                {
                    using (MainForm form = new MainForm())
                    {
                        form.Show();
                        // The old grid still loads its three customers, so a failing load on one
                        // side does not stop the form from opening.
                        Assert.Equal(3, Grid(form, "gvSQLServer").MasterTemplate.Rows.Count);
                        Assert.Empty(Grid(form, "gvDBIsam").MasterTemplate.Rows);
                    }
                });
            }
            finally
            {
                File.Delete("newdb.sqlite");
                File.Move("newdb.sqlite.away", "newdb.sqlite");
            }
            // Exactly one dialog appeared: the load error, with an OK button only.
            SeenDialog error = ui.Seen.Single();
            Assert.Equal("Error", error.Caption);
            Assert.Contains("no such table: customers", error.Text);
            Assert.Equal(new[] { "OK" }, error.Buttons);
            string text = HelperTests.ReadTraceLog();
            // The trace entry names BindDBIsamGrid as the failing method.
            Assert.Contains("Method: -- MainForm.BindDBIsamGrid --", text);
            Assert.Contains("no such table: customers", text);
        }

        [Fact]
        public void SelectAllTicksEveryRow()
        {
            new Ui().Run(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    Click(form, "btnSelectAll");
                    RadGridView old = Grid(form, "gvSQLServer");
                    // Select all ticks Import in every row of both the grid and its inner view.
                    Assert.All(old.MasterTemplate.Rows, r => Assert.Equal(true, r.Cells["Import"].Value));
                    DataGridView view = View(old);
                    Assert.All(view.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(true, r.Cells["Import"].Value));
                }
            });
        }

        [Fact]
        public void TransferWithNothingTickedWritesNothing()
        {
            Ui ui = new Ui();
            ui.Run(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    // With no row ticked, transfer shows one information message and no
                    // confirmation.
                    Click(form, "btnTransfer");
                }
            });
            SeenDialog info = ui.Seen.Single();
            Assert.Equal("Information", info.Caption);
            Assert.Equal("No customers for transfer selected!", info.Text);
            Db.Use(MultiDb.DatabaseType.DBIsam);
            // The new side still holds only its seeded customer.
            Assert.Equal(1, Convert.ToInt32(MultiDb.ExecuteScalar("select count(*) from Customers")));
        }

        [Fact]
        public void ASecondTransferInTheSameWindowCopiesOnlyTheSecondCustomersRecords()
        {
            new Ui("Yes", "Yes").Run(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    RadGridView old = Grid(form, "gvSQLServer");
                    old.MasterTemplate.Rows[0].Cells["Import"].Value = true;
                    Click(form, "btnTransfer");
                    // Only the second row is ticked now. If the first transfer had left the first
                    // row ticked, its customer would be copied twice.
                    old.MasterTemplate.Rows[1].Cells["Import"].Value = true;
                    Click(form, "btnTransfer");
                }
            });

            Db.Use(MultiDb.DatabaseType.DBIsam);
            var customers = Customer.GetAll();
            // The first copy's new-side ID equals the old-side ID kept in bob. The checks below
            // make sure records are matched by old ID and not by this new one.
            Assert.Equal(bob, customers.Single(c => c.FirstName == "Anna").CustomerID);
            int newBob = customers.Single(c => c.FirstName == "Bob").CustomerID;
            Assert.Equal(new[] { "LL500=30" }, Audio.GetAll().Where(a => a.CustomerID == newBob).Select(a => a.DataLeft));
            Assert.Equal(new[] { "B1" }, Session.GetAll().Where(s => s.CustomerID == newBob).Select(s => s.SessionName));
            // Two audio rows and three sessions in all: one audio and two sessions for the first
            // customer, one of each for the second. Nothing was copied twice.
            Assert.Equal(2, Audio.GetAll().Count);
            Assert.Equal(3, Session.GetAll().Count);
        }

        [Fact]
        public void TransferCopiesTheTickedCustomersWithTheirRecords()
        {
            Ui ui = new Ui("No", "Yes");
            ui.Run(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    RadGridView old = Grid(form, "gvSQLServer");
                    old.MasterTemplate.Rows[0].Cells["Import"].Value = true;
                    old.MasterTemplate.Rows[1].Cells["Import"].Value = true;
                    Click(form, "btnTransfer");
                    Db.Use(MultiDb.DatabaseType.DBIsam);
                    // After the first click the new side still has only its seeded customer, so
                    // nothing was transferred, and the ticks remain for the second click.
                    Assert.Single(Customer.GetAll());

                    Click(form, "btnTransfer");
                    // After a completed transfer, every Import tick is reset to false.
                    Assert.All(old.MasterTemplate.Rows, r => Assert.Equal(false, r.Cells["Import"].Value));
                    // The new-side grid is reloaded and lists the copies after the seeded
                    // customer.
                    Assert.Equal(new[] { "Neu", "Müller", "Smith" }, Grid(form, "gvDBIsam").MasterTemplate.Rows.Select(r => ((Customer)r.DataBoundItem).LastName));
                }
            });
            Assert.Equal(new[] { "Transfer selected customers?", "Transfer selected customers?" }, ui.Seen.Select(d => d.Text));
            // The confirmation offers Yes and No only.
            Assert.Equal(new[] { "Yes", "No" }, ui.Seen[0].Buttons);

            Db.Use(MultiDb.DatabaseType.DBIsam);
            var customers = Customer.GetAll();
            Assert.Equal(3, customers.Count);
            Customer newAnna = customers.Single(c => c.FirstName == "Anna");
            Customer newBob = customers.Single(c => c.FirstName == "Bob");
            // New IDs rise in transfer order, all after the seeded customer's ID.
            Assert.True(newAnna.CustomerID > customers[0].CustomerID && newBob.CustomerID > newAnna.CustomerID);
            // The birth date is copied unchanged.
            Assert.Equal(new DateTime(1970, 3, 4), newAnna.BirthDate);

            Assert.Equal("LL1000=25", Audio.GetByCustomerID(newAnna.CustomerID).DataLeft);
            Assert.Equal("LL500=30", Audio.GetByCustomerID(newBob.CustomerID).DataLeft);
            var sessions = Session.GetAll();
            Assert.Equal(new[] { "A1", "A2" }, sessions.Where(s => s.CustomerID == newAnna.CustomerID).Select(s => s.SessionName));
            Assert.Equal(new[] { "B1" }, sessions.Where(s => s.CustomerID == newBob.CustomerID).Select(s => s.SessionName));
            // AcousticianID is null on every copied session, including the one seeded with 5.
            Assert.All(sessions, s => Assert.Null(s.AcousticianID));
            // Three sessions: A1 and A2 for the first customer, B1 for the second. A2 was copied
            // even though it is not a pan record.
            Assert.Equal(3, sessions.Count);
        }
    }
}
