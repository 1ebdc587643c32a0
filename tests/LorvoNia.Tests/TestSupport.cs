using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorvoNia.Helpers;
using Telerik.WinControls;
using Xunit;

// The program keeps the selected database in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorvoNia.Tests
{
    /// <summary>
    /// Empties both databases (test.sh starts the SQL Server stand-in and creates the DBISAM one)
    /// and selects one of them, as the program does with MultiDb.Init. Both stand-ins keep their
    /// tables in SQLite, whose sqlite_sequence is emptied too, so each test's keys start at 1.
    /// </summary>
    public static class Db
    {
        public static void Use(MultiDb.DatabaseType type)
        {
            GlobalInfo.DatabaseType = type;
            MultiDb.Init(type);
        }

        public static void Clear()
        {
            Use(MultiDb.DatabaseType.SQLServer);
            foreach (string table in new[] { "customers", "sessions", "audio", "acoustician", "sqlite_sequence" })
            {
                MultiDb.ExecuteCommand("delete from " + table);
            }
            Use(MultiDb.DatabaseType.DBIsam);
            foreach (string table in new[] { "Customers", "Sessions", "Audio", "Acoustician", "sqlite_sequence" })
            {
                MultiDb.ExecuteCommand("delete from " + table);
            }
        }

        /// <summary>What a helper's command log gets while the action runs.</summary>
        public static string LogOf(Action<TextWriter, bool> setLog, Action action)
        {
            StringWriter log = new StringWriter();
            setLog(log, true);
            try
            {
                action();
            }
            finally
            {
                setLog(null, false);
            }
            return log.ToString();
        }
    }

    /// <summary>One message box as the user saw it, and the button the user pressed.</summary>
    public class SeenDialog
    {
        public string Caption;
        public string Text;
        public RadMessageIcon Icon;
        public string[] Buttons;
    }

    /// <summary>
    /// Runs UI code on a single-threaded apartment thread and answers the message boxes it opens
    /// the way a user does: it reads them and clicks a button.
    /// </summary>
    public class Ui
    {
        public readonly List<SeenDialog> Seen = new List<SeenDialog>();
        private readonly Queue<string> answers = new Queue<string>();

        public Ui(params string[] answers)
        {
            foreach (string answer in answers)
            {
                this.answers.Enqueue(answer);
            }
        }

        public void Run(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate { AnswerOpenDialog(); };
                timer.Start();
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                timer.Stop();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the UI did not finish");
            if (error != null)
            {
                throw new Exception("UI code failed", error);
            }
        }

        private void AnswerOpenDialog()
        {
            RadMessageBoxForm box = Application.OpenForms.OfType<RadMessageBoxForm>().FirstOrDefault(f => f.Visible);
            if (box == null)
            {
                return;
            }
            List<Control> all = Flatten(box).ToList();
            List<Button> buttons = all.OfType<Button>().ToList();
            Seen.Add(new SeenDialog
            {
                Caption = box.Text,
                Text = all.OfType<Label>().Single().Text,
                Icon = (RadMessageIcon)all.OfType<PictureBox>().Single().Tag,
                Buttons = buttons.Select(b => b.Text).ToArray()
            });
            string answer = answers.Count > 0 ? answers.Dequeue() : buttons[0].Text;
            buttons.Single(b => b.Text == answer).PerformClick();
        }

        public static IEnumerable<Control> Flatten(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Flatten(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
