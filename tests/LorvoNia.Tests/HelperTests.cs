/*
 * Exercises the program's static helpers (translation, message dialogs, tracing, encryption,
 * global info, combo-box setup, audiogram conversion and change tracking) by calling them the way
 * the program calls them. Each test checks the return values, and the dialog tests also check what
 * was recorded in Seen. The tracing test reads the log file back through ReadTraceLog, which
 * MainFormTests also uses. The UI culture and CreateMessageMethod are restored in finally blocks.
 * The resource file registered in the translation test and the database chosen in the encryption
 * test are not undone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorvoNia.DataAccess;
using LorvoNia.DataObjects;
using LorvoNia.Helpers;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>The helpers that serve the larger program, called as that program calls them.</summary>
    public class HelperTests
    {
        /// <summary>The text of the log file that Tracing writes to.</summary>
        internal static string ReadTraceLog()
        {
            // Reading Tracing.TraceSwitch first makes the test fail early if Tracing has no
            // switch, before the listener lookup below depends on it.
            Assert.NotNull(Tracing.TraceSwitch);
            // Trace.Listeners gives null for an unknown name, and the cast throws if the listener
            // registered as "textListener" is not a TextWriterTraceListener.
            TextWriterTraceListener listener = (TextWriterTraceListener)Trace.Listeners["textListener"];
            // The log path is found by unwrapping the writer to its StreamWriter and then to its
            // FileStream and reading FileStream.Name. This works only while the listener writes
            // through a StreamWriter over a file.
            string path = ((FileStream)((StreamWriter)listener.Writer).BaseStream).Name;
            // Under Mono the program's own handle shares the file with no one in this process.
            ProcessStartInfo cat = new ProcessStartInfo("cat", "\"" + path + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
            // cat is a separate process, so it sees only what has reached the disk. Text still
            // buffered in the listener's writer would be missing from the result.
            using (Process process = Process.Start(cat))
            {
                // ReadToEnd blocks until cat closes its output.
                return process.StandardOutput.ReadToEnd();
            }
        }

        [Fact]
        public void TranslationReadsTheProgramsStringsWithFallbacks()
        {
            // The unscoped key TXT_SAVE resolves to the program's text "Save".
            Assert.Equal("Save", Translation.Get("TXT_SAVE"));
            Assert.Equal("Error", Translation.Get(typeof(MainForm), "Error"));
            // An unknown key comes back wrapped in angle brackets, not as null and not as an
            // exception.
            Assert.Equal("<NO_SUCH_KEY>", Translation.Get("NO_SUCH_KEY"));
            // Keys scoped to a test class still resolve here: OrderCreateDate gives "Created on"
            // and ItemChangedBy gives "Changed by". Name does not resolve and stays bracketed.
            Assert.Equal("Created on", Translation.Get(this, "OrderCreateDate"));
            Assert.Equal("Changed by", Translation.Get(typeof(HelperTests), "ItemChangedBy"));
            Assert.Equal("<Name>", Translation.Get(this, "Name"));

            // Before registration, the lookup of TXT_SAVE scoped to this class fails even though
            // the unscoped lookup finds it.
            Assert.Equal("<TXT_SAVE>", Translation.Get(this, "TXT_SAVE"));
            // After the test assembly's TestStrings resource is registered, lookups scoped to
            // HelperTests see its entries. Nothing here undoes the registration.
            Translation.RegisterResourceFile(typeof(HelperTests).Assembly, "LorvoNia.Tests.TestStrings");
            Assert.Equal("Store", Translation.Get(this, "TXT_SAVE"));
            // The unscoped lookup keeps the program's text, so the registered file changes only
            // the scoped result.
            Assert.Equal("Save", Translation.Get("TXT_SAVE"));
        }

        [Fact]
        public void SetLanguageChangesTheCultureAndKeepsTheTexts()
        {
            // The UI culture belongs to the thread. It is saved here and put back in finally, so
            // later tests on this thread do not run under de-DE.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Translation.SetLanguage("de-DE");
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
                // Texts and error messages stay English after the switch, as the test name says.
                Assert.Equal("Delete", Translation.Get("TXT_DELETE"));
                Assert.Equal("A table is missing in the database.", Translation.GetErrorMessage(new Exception("no such table: x")));
                // ThrowsAny accepts CultureNotFoundException or any subclass of it, which
                // SetLanguage raises for an unknown culture name.
                Assert.ThrowsAny<CultureNotFoundException>(() => Translation.SetLanguage("no-such-language-xx"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void GetErrorMessageMapsThroughTheConfiguredPatternFile()
        {
            // A provider message that merely contains the pattern text, with a prefix and quotes
            // around it, is still mapped.
            Assert.Equal("A table is missing in the database.", Translation.GetErrorMessage(new Exception("SQLite Error 1: 'no such table: audio'.")));
            Assert.Equal("The database did not answer in time.", Translation.GetErrorMessage(new Exception("timeout expired")));
            // "late timeout" gets no mapping, so the original message is returned unchanged.
            // Matching is therefore not a plain search for the word timeout.
            Assert.Equal("late timeout", Translation.GetErrorMessage(new Exception("late timeout")));
        }

        [Fact]
        public void MessageProviderShowsTranslatedDialogsAndReturnsTheAnswer()
        {
            Ui ui = new Ui("No", "Yes", "OK", "OK", "OK", "OK");
            DialogResult save = DialogResult.None, delete = DialogResult.None;
            ui.Run(() =>
            {
                save = MessageProvider.AskSaveChanges(null);
                delete = MessageProvider.ShowMessageBoxDelete(null, true);
                MessageProvider.ShowMessageBoxSaveError(null, new Exception("no such table: audio"));
                MessageProvider.ShowMessageBoxDeleteError(null, new Exception("locked"), "Customer 4");
                MessageProvider.ShowMessageBoxQueryError(null);
                // CreateMessageMethod is static, so the finally block resets it. Otherwise every
                // later error dialog in the process would use this formatter.
                MessageProvider.CreateMessageMethod = ex => "made: " + ex.Message;
                try
                {
                    MessageProvider.ShowMessageBoxQueryError(null, new Exception("gone"));
                }
                finally
                {
                    MessageProvider.CreateMessageMethod = null;
                }
            });
            // AskSaveChanges and ShowMessageBoxDelete return the button that answered their
            // dialog.
            Assert.Equal(DialogResult.No, save);
            Assert.Equal(DialogResult.Yes, delete);
            string nl = Environment.NewLine;
            SeenDialog[] seen = ui.Seen.ToArray();
            // Each of the six calls produced exactly one dialog, recorded in call order, and all
            // four error dialogs share the caption "Error".
            Assert.Equal(new[] { "Save", "Delete", "Error", "Error", "Error", "Error" }, seen.Select(d => d.Caption));
            Assert.Equal(new[] { "Exclamation", "Question", "Error", "Error", "Error", "Error" }, seen.Select(d => d.Icon.ToString()));
            // The save question offers Yes, No and Cancel, so callers can get Cancel back.
            Assert.Equal(new[] { "Yes", "No", "Cancel" }, seen[0].Buttons);
            Assert.Equal("Do you want to save the changes?", seen[0].Text);
            Assert.Equal("Do you really want to delete these items?", seen[1].Text);
            // An error dialog joins its fixed heading and the detail with two newlines. For a save
            // error the detail is the GetErrorMessage mapping, not the raw exception message.
            Assert.Equal("The changes could not be saved." + nl + nl + "A table is missing in the database.", seen[2].Text);
            // A delete error puts the item description on its own line above the raw exception
            // text, which is not mapped here.
            Assert.Equal("The item could not be deleted." + nl + nl + "Customer 4" + nl + "locked", seen[3].Text);
            // With no exception, the query error shows only its heading, with no blank line.
            Assert.Equal("The data could not be loaded.", seen[4].Text);
            // Once CreateMessageMethod is set, its return value becomes the detail text.
            Assert.Equal("The data could not be loaded." + nl + nl + "made: gone", seen[5].Text);
        }

        [Fact]
        public void TracingWritesUpToTheConfiguredLevel()
        {
            // The switch is configured at Warning, so the error and warning entries below are
            // written and the info and verbose entries are dropped.
            Assert.Equal(TraceLevel.Warning, Tracing.TraceSwitch.Level);
            // A fresh GUID in every message tells this run's entries apart from older ones in the
            // shared log file.
            string id = Guid.NewGuid().ToString("N");
            Exception error = new Exception("outer " + id, new Exception("inner " + id));
            Tracing.AddError(error, "error " + id);
            Tracing.AddWarning("warning " + id);
            Tracing.AddInfo("info " + id);
            Tracing.AddVerbose(new Exception("verbose " + id));

            string log = ReadTraceLog();
            // The entry header names the calling class and method, here this test method.
            Assert.Contains("Error: Method: -- HelperTests.TracingWritesUpToTheConfiguredLevel -- ", log);
            Assert.Contains("\t - error " + id, log);
            // Each exception in the InnerException chain is written with a level number starting
            // at 1, outermost first.
            Assert.Contains("\t Exceptionlevel: 1 - outer " + id, log);
            Assert.Contains("\t Exceptionlevel: 2 - inner " + id, log);
            Assert.Contains("\t - warning " + id, log);
            Assert.DoesNotContain("info " + id, log);
            Assert.DoesNotContain("verbose " + id, log);
            // AddError also keeps the very exception object it was given in LastException.
            Assert.Same(error, Tracing.LastException);
        }

        [Fact]
        public void EncryptionRoundTripsAndCompletesTheConnectionString()
        {
            // The secret contains a non-ASCII letter and the connection-string separators '=' and
            // ';'. This shows all of them survive the round trip.
            string secret = "Pässword=1;x";
            string encrypted = Encryption.EncryptText(secret);
            Assert.NotEqual(secret, encrypted);
            Assert.Equal(secret, Encryption.DecryptText(encrypted));
            // DecryptText returns null for text that is not a valid cipher, instead of throwing.
            Assert.Null(Encryption.DecryptText("not encrypted"));
            Db.Use(MultiDb.DatabaseType.SQLServer);
            // With SQLServer chosen, the connection string ends with Password= followed by the
            // decrypted form of a stored cipher text.
            Assert.EndsWith("Password=" + Encryption.DecryptText("ZaXEQl4PokCnTaTZbv2Dpapm201fsur4"), MultiDb.ConnectionString);
            // MultiDb hands out the same connection string as SqlDb.
            Assert.Equal(SqlDb.ConnectionString, MultiDb.ConnectionString);
        }

        [Fact]
        public void GlobalInfoReplacesConstantsListsAssembliesAndFindsTheOldProgram()
        {
            // Each {$...} token is replaced with its runtime value, and the '/' and ';' characters
            // around the tokens are kept as they are.
            Assert.Equal(Application.StartupPath + "/db;" + CultureInfo.CurrentUICulture.Name + ";" + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                GlobalInfo.ReplaceConstants("{$StartupPath}/db;{$UserLanguage};{$CommonAppDataPath}"));
            Assert.Null(GlobalInfo.ReplaceConstants(null));

            string[] assemblies = GlobalInfo.GetAssemblyInfoList();
            Assert.NotEmpty(assemblies);
            // Every entry is a name, two spaces, "Version:" and a four-part version number.
            Assert.All(assemblies, a => Assert.Matches(@"^\S+  Version: \d+\.\d+\.\d+\.\d+$", a));

            // The check is false while no process of that name runs.
            Assert.False(GlobalInfo.CheckIfSOLVIZAFit2IsOpen());
            // A copy of the system sleep binary under the name SOLVIZAFit2 is enough for the check
            // to report true, so the check goes by the process name alone.
            string program = Path.Combine(Path.GetTempPath(), "SOLVIZAFit2");
            File.Copy("/bin/sleep", program, true);
            // The argument 30 keeps the process alive longer than the test needs, and Kill in
            // finally ends it even when the assertion fails.
            using (Process running = Process.Start(program, "30"))
            {
                try
                {
                    // The short wait gives the new process time to appear in the process list.
                    Thread.Sleep(300);
                    Assert.True(GlobalInfo.CheckIfSOLVIZAFit2IsOpen());
                }
                finally
                {
                    running.Kill();
                }
            }
        }

        /// <summary>
        /// The combo grid builds its columns from these three properties, in declaration order.
        /// </summary>
        public class Item
        {
            public int ID { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Its header translates to "Created on", the same text the OrderCreateDate key gives.
            /// </summary>
            public DateTime ItemCreateDate { get; set; }
        }

        [Fact]
        public void ComboHelperSetsUpTheDropDownGrid()
        {
            new Ui().Run(() =>
            {
                using (RadMultiColumnComboBox box = new RadMultiColumnComboBox())
                {
                    box.Width = 250;
                    box.EditorControl.DataSource = new List<Item> { new Item { ID = 1, Name = "a" }, new Item { ID = 2, Name = "b" } };
                    ComboHelper.SetStandardProperties(box);
                    // SetStandardProperties makes the drop-down as wide as the box, here 250.
                    Assert.Equal(250, box.MultiColumnComboBoxElement.DropDownWidth);
                    Assert.Equal(GridViewAutoSizeColumnsMode.Fill, box.EditorControl.AutoSizeColumnsMode);

                    // Headers are looked up by column name, scoped to the given type. Names with
                    // no text keep the bracketed key.
                    ComboHelper.TranslateColumnHeaders(box, typeof(HelperTests));
                    Assert.Equal(new[] { "<ID>", "<Name>", "Created on" }, box.MultiColumnComboBoxElement.Columns.Select(c => c.HeaderText));

                    // SetVisibleColumns moves the named columns to the front in the given order
                    // and hides the rest, here ItemCreateDate.
                    ComboHelper.SetVisibleColumns(box, "Name", "ID");
                    Assert.Equal(new[] { "Name", "ID", "ItemCreateDate" }, box.MultiColumnComboBoxElement.Columns.Select(c => c.Name));
                    Assert.Equal(new[] { true, true, false }, box.MultiColumnComboBoxElement.Columns.Select(c => c.IsVisible));

                    ComboHelper.SetRowHeight(box, 30);
                    Assert.All(box.MultiColumnComboBoxElement.Rows, r => Assert.Equal(30, r.Height));
                }
            });
        }

        [Fact]
        public void AudiogramHelpersConvertOldValuesIntoCurvesAndText()
        {
            // Entries are split on CRLF and on ';'. The expected result shows how: BC500 lands
            // under the KL key; the second LL1000 is ignored, so 25 wins over 12; LL5000, XX1000
            // and "note" are dropped; the negative level -10 is kept. Points stay in input order.
            Dictionary<string, List<Point>> graphs = Audio.ConvertSOLVIZAFit2AudiogramValuesToSOLVIZAFitpan(
                "LL1000=25;BC500=30\r\nUS2000=40;LL5000=20;LL1000=12;XX1000=10;note;LL125=-10\r\n");
            Assert.Equal(new[] { new Point(1000, 25), new Point(125, -10) }, graphs["LL"]);
            Assert.Equal(new[] { new Point(500, 30) }, graphs["KL"]);
            Assert.Equal(new[] { new Point(2000, 40) }, graphs["US"]);
            string nl = Environment.NewLine;
            // Each point is written back as key, frequency, '=' and level on its own line, so the
            // BC entry comes back with the KL prefix.
            Assert.Equal("LL1000=25" + nl + "LL125=-10" + nl + "KL500=30" + nl + "US2000=40" + nl, Audio.GetGraphDictionary(graphs));

            // Empty input gives no points in any graph.
            Assert.All(Audio.ConvertSOLVIZAFit2AudiogramValuesToSOLVIZAFitpan("").Values, Assert.Empty);
            // A frequency that is not a number raises FormatException instead of being skipped.
            Assert.Throws<FormatException>(() => Audio.ConvertSOLVIZAFit2AudiogramValuesToSOLVIZAFitpan("LLabc=5"));
        }

        /// <summary>
        /// A watcher with a nested Customer and a plain int, used to check that a change in a child
        /// marks its parent.
        /// </summary>
        public class Holder : ModificationWatcher
        {
            public Customer Child { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void ModificationTrackingFollowsPropertiesAndNestedObjects()
        {
            Customer c = new Customer();
            // A new Customer counts as modified until AcceptChanges is called.
            Assert.True(c.IsModified());
            c.AcceptChanges();
            Assert.False(c.IsModified());
            List<string> changed = new List<string>();
            c.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            c.City = "Bonn";
            c.City = "Bonn";
            // The second assignment of the same value raised no PropertyChanged, so City is listed
            // once.
            Assert.Equal(new[] { "City" }, changed);
            Assert.True(c.IsModified());
            Assert.True(c.IsModified("City"));
            Assert.False(c.IsModified("LastName"));
            // AcceptChanges clears the per-property state as well.
            c.AcceptChanges();
            Assert.False(c.IsModified("City"));

            Holder holder = new Holder { Child = new Customer(), Count = 1 };
            holder.AcceptChanges();
            Assert.False(holder.IsModified());
            holder.Child.Notes = "x";
            // Changing the child's Notes marks the holder modified under the property name Child,
            // while Count stays unmodified.
            Assert.True(holder.IsModified());
            Assert.True(holder.IsModified("Child"));
            Assert.False(holder.IsModified("Count"));

            List<RequiredChangedEventArgs> required = new List<RequiredChangedEventArgs>();
            c.RequiredChanged += (s, e) => required.Add(e);
            // LastName is required from the start and City is not.
            Assert.True(c.IsRequired("LastName"));
            Assert.False(c.IsRequired("City"));
            c.SetRequiredState("City", true);
            c.SetRequiredState("City", true);
            c.SetRequiredState("Email", false);
            Assert.True(c.IsRequired("City"));
            // Only City's first change raised RequiredChanged. The repeated City call and the
            // Email call raised none.
            Assert.Equal("City", required.Single().FieldName);
            Assert.True(required.Single().Required);

            c.CustomerID = 42;
            // GetIdentity returns the CustomerID value.
            Assert.Equal(42, c.GetIdentity());
        }
    }
}
