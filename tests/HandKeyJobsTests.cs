using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HandKeyControl;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of handkeycontrol, the program started as a user starts it (no_load) on the Restaurant
    /// site with its reader 1 on bus 1 and a reader 2 on bus 2 of the stand-in readers.
    /// </summary>
    [Collection("database")]
    public class HandKeyJobsTests : IDisposable
    {
        /// <summary>
        /// Each test instance empties the hands file, so no line left by another test is taken.
        /// </summary>
        readonly string hands = HandKeyControlTests.Hands();
        /// <summary>
        /// A folder unique to each test instance, for user files; Dispose removes it with its
        /// contents.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hkjobs" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// The settings file beside the program. The daily-tasks test writes it, and Dispose
        /// deletes it after every test.
        /// </summary>
        readonly string ini = DMI.DMIFileNameFunctions.AddToApplicationPath("HandKeyControl.ini");
        MainForm form;
        DataConnectionOCS db;

        public void Dispose()
        {
            // Only Start and the restart in the readers-window test set form, so tests that never
            // start the program skip the stop.
            if (form != null)
                Program.Stop();
            File.Delete(ini);
            Directory.Delete(dir, true);
        }

        void Start(params string[] sql)
        {
            db = CheckAccesModuleTests.Restaurant("insert into LECTEUR (ID, DESIGNATION, SERVICE) values (2, 'Self 2', 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (1, 1, 0, 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (2, 2, 0, 1)");
            // The extra SQL runs before the program starts, so the rows it adds or changes are
            // there when the program loads.
            TestDatabase.Exec(db, sql);
            // form is kept for Dispose and for the daily-tasks test.
            Program.Start(new string[] { "no_load" }, form = new MainForm());
            HandReaderControl.Control.StartPolling();
        }

        static DMIHandReader Reader(int id)
        {
            return HandReaderControl.Control.GetReader(id);
        }

        /// <summary>What the readers show, beep and switch (their console) while the action runs.</summary>
        static string Readers(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            // Output is redirected only while the action runs, and finally restores it even if the
            // action throws.
            Console.SetOut(shown);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return shown.ToString();
        }

        /// <summary>Hands presented ("bus event user [score]"), each taken by one poll of the readers.</summary>
        string Present(params string[] lines)
        {
            return Readers(() =>
            {
                foreach (string line in lines)
                {
                    // The file is rewritten, not appended to, for each line. GetReadersStatus
                    // polls once, so each line is taken before the next one replaces it.
                    File.WriteAllText(hands, line + "\n");
                    HandReaderControl.Control.GetReadersStatus();
                }
            });
        }

        [Fact]
        public void HandWithRightsOpensTheDoorShowsNameAndBalanceAndRecordsThePassage()
        {
            // The prepayment setting and a purse holding 10 for person 10 on sous-service 2 make
            // the pass show a balance taken from that purse.
            Start("update TARIF set PREPAIEMENT = 1", "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, SOUS_SERVICE, TRIMESTRE, ANNEE, PREPAIEMENT, RESPECT_REGIME, PAYE) values (1, 10, 1, 2, 1, extract(year from current_date), 1, 1, 10)");

            // The enrolment comes first, then the pass of the same user on reader 1.
            string shown = Present("1 enrolled 12345", "1 good_pass 12345");

            Assert.Contains("bus 1] door output: unlocked", shown);
            // The bracket is escaped because Matches takes a regular expression.
            Assert.Matches("bus 1\\] display \"DUPONT Marie +\" / \"Solde:6.50E =1 +\"", shown);
            Assert.Contains("bus 1] beep 2 x tone 1", shown);
            // The reader's own count goes to 1, and the passage is stored for meal 2 with REFUS 0.
            Assert.Equal(1, Reader(1).CountPassage);
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and IDREPAS = 2 and REFUS = 0"));
        }

        [Fact]
        public void HandOfASuspendedPersonIsRefusedWithItsCodeAndNoDoor()
        {
            Start("insert into SUSPENSION (ID, REGROUPEMENT, VALEUR, SERVICE) values (1, 5, 10, 1)");

            string shown = Present("1 enrolled 12345", "1 good_pass 12345");

            Assert.Contains("bus 1] display \"DUPONT Marie    \" / \"Individu_Suspend\"", shown);
            Assert.DoesNotContain("door output", shown);
            // The refusal is stored with its access code as REFUS, and the door is never switched.
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and REFUS = " + (int)codeAcces.Individu_Suspendu));
        }

        [Fact]
        public void InsufficientScoreAndLockoutAreRecordedWithTheirScore()
        {
            Start();

            // The score is the fourth field. Each failure is stored with its score, with
            // HAND_ACCES 1 for the insufficient score and 2 for the lockout, as the query checks.
            Present("1 insufficient_score 12345 150", "1 lockout 12345 200");

            Assert.Equal(2, db.SelectInt("select count(*) from HANDKEYUSER_SCORE where HANDKEY_USERS = 12345 and (SCORE = 150 and HAND_ACCES = 1 or SCORE = 200 and HAND_ACCES = 2)"));
        }

        [Fact]
        public void EnrolmentAndDeletionReachTheOtherReaderAndTheDatabase()
        {
            Start();
            // With every user change written to the database, an enrolment on reader 1 is sent to
            // reader 2 as well and stored.
            Params.Parametres.MAJBaseOnEachUserChange = true;

            Present("1 enrolled 12345");
            UserInfos onReader2 = Reader(2).GetUser(12345);
            // T0 and T8 must equal reader 2's template bytes, so the database holds the same
            // template as the reader.
            Assert.Equal(1, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 12345 and T0 = " + onReader2.Template[0] + " and T8 = " + onReader2.Template[8]));
            // Users read from a file meanwhile (e.g. to archive them) keep no enrolment or deletion from the database.
            DataHK.Data.SaveUsersToFile("Self", new ArrayList { onReader2 }, dir);
            string file = Directory.GetFiles(dir).Single();
            DataHK.Data.GetUsersFromFile(file);
            Present("1 enrolled 4444");
            // The file is read again after 4444 is enrolled. The asserts below show that neither
            // read undid that enrolment or the later deletion.
            DataHK.Data.GetUsersFromFile(file);

            // A deletion on reader 2 removes user 12345 from reader 1 and from the database.
            Assert.Contains("bus 1] user 12345 removed", Present("2 deleted 12345"));
            Assert.Equal(0, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 12345"));
            Assert.Equal(1, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 4444"));
        }

        [Fact]
        public void ReplacingTheUsersByAFileKeepsThemWhenTheDialogIsCancelled()
        {
            Start("insert into HANDKEY_USERS (ID) values (500)");
            // The file dialog is closed as soon as it shows.
            System.Windows.Forms.Timer cancel = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
            // On each tick, every open form except the main window is closed, which cancels the
            // file dialog.
            cancel.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray()) f.Close(); };

            // The cancelled dialog ends the call with this message, and user 500 is still in the
            // table.
            Assert.Equal("Traitement abandonné", Assert.ThrowsAny<Exception>(() => DataHK.Data.SaveFileUserToBase_DeleteExisting()).Message);
            cancel.Dispose();

            Assert.Equal(1, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 500"));
        }

        [Fact]
        public void SynchronisationThatTheDatabaseRefusesLeavesTheReadersPolled()
        {
            Start("insert into HANDKEY_USERS (ID) values (500)");
            // User 500 is put on reader 1 before the synchronisation.
            Reader(1).SendUserToLecteur(new UserInfos { _IDRead = "500" });
            // Another workstation is changing user 500.
            DataConnectionOCS other = new DataConnectionOCS();
            other.StartTransaction();
            // The uncommitted update holds row 500, so the synchronisation's write of that user is
            // refused until the rollback in finally.
            other.Exec("update HANDKEY_USERS set REJECTTHRESHOLD = 1 where ID = 500");
            try
            {
                HandReaderControl.Control.SynchroLecteurs();
            }
            finally
            {
                other.Rollback();
            }

            // The synchronisation returns without throwing, and polling is running again.
            Assert.True(HandReaderControl.Control.IsPolling());
        }

        [Fact]
        public void SynchronisationMergesTheUsersOfEveryReaderAndGivesThemBackToAll()
        {
            // User 500 is only in the database and 777 is only on reader 1. After synchronising,
            // both must be in the database and on both readers.
            Start("insert into HANDKEY_USERS (ID, AUTHORITYLEVEL, REJECTTHRESHOLD, T0, T1, T2, T3, T4, T5, T6, T7, T8) values (500, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9)");
            Reader(1).SendUserToLecteur(new UserInfos { _IDRead = "777" });
            // The backup files are looked for in the program's current directory.
            string folder = Environment.CurrentDirectory;

            HandReaderControl.Control.SynchroLecteurs();

            Assert.Equal(2, db.SelectInt("select count(*) from HANDKEY_USERS where ID in (500, 777)"));
            Assert.Equal(2, Reader(1).GetAllUsers().Count);
            Assert.Equal(2, Reader(2).GetAllUsers().Count);
            string[] backups = Directory.GetFiles(folder, "HandKey_users. *.xml");
            string backup = backups.Length > 0 ? File.ReadAllText(backups[0]) : "";
            // The backups are deleted before the assert, so a failure leaves none behind for other
            // tests.
            Array.ForEach(backups, File.Delete);
            Assert.Contains("<ID>777</ID>", backup);
        }

        [Fact]
        public void UsersGoToAFileAndFromItToTheDatabaseAndTheArchive()
        {
            Start();
            UserInfos admin = new UserInfos { _IDRead = "777", authorityLevel = 5 };
            // Authority 5 and template byte 8 set to 200 check that both survive the round trip
            // through the file.
            admin.Template[8] = 200;
            DataHK.Data.SaveUsersToFile("Self", new ArrayList { admin, new UserInfos { _IDRead = "12345" } }, dir);
            string file = Directory.GetFiles(dir).Single();

            UserInfos back = (UserInfos)DataHK.Data.GetUsersFromFile(file)[0];
            // Both users of the file reach HANDKEY_USERS, and the archive puts them in
            // HANDKEY_USERS_ARCHIVE under reader 1.
            DataHK.Data.UpdateTableUserFromFile(true, file);
            DataHK.Data.ArchiveUsersFile(file);

            Assert.Equal(new object[] { "777", (byte)5, (byte)200 }, new object[] { back._IDRead, back.authorityLevel, back.Template[8] });
            Assert.Equal(2, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 12345 or ID = 777 and AUTHORITYLEVEL = 5 and T8 = 200"));
            // The two-minute window keeps the check on rows archived by this run.
            Assert.Equal(2, db.SelectInt("select count(*) from HANDKEY_USERS_ARCHIVE where LECTEUR = 1 and DATE_ARCHIVE > dateadd(-2 minute to current_timestamp)"));
            // After the archive, an enrolment still reaches the database.
            Params.Parametres.MAJBaseOnEachUserChange = true;
            Present("1 enrolled 4444");
            Assert.Equal(1, db.SelectInt("select count(*) from HANDKEY_USERS where ID = 4444"));
        }

        /// <summary>The readers window shown, and the row of reader id in its grid.</summary>
        internal static DataGridViewRow ReadersWindowRow(out ReadersForm readers, int id)
        {
            readers = new ReadersForm();
            readers.LoadReaders(HandReaderControl.Control.GetReaders());
            readers.Show();
            DataGridView grid = (DataGridView)readers.Controls.Find("dataGridView1", true)[0];
            // The row is found by the reader object held in its Tag, not by its position in the
            // grid.
            return grid.Rows.Cast<DataGridViewRow>().Single(r => ((DMIHandReader)r.Tag).LecteurID == id);
        }

        [Fact]
        public void ReaderEditedInTheReadersWindowIsThereAtTheNextStart()
        {
            Start();
            ReadersForm readers;
            DataGridViewRow row = ReadersWindowRow(out readers, 2);

            row.Cells["Designation"].Value = "Sortie";
            row.Cells["CreditChecked"].Value = false;
            ((Button)readers.Controls.Find("buttonSave", true)[0]).PerformClick();
            readers.Close();
            Program.Stop();
            Program.Start(new string[] { "no_load" }, form = new MainForm());

            Assert.Equal("Sortie", Reader(2).Designation);
            Assert.False(Reader(2).CreditChecked);
        }

        [Fact]
        public void SettingsSavedAreLoadedBack()
        {
            Params saved = new Params();
            saved.Load();
            // Every instance field, public or not, except ControlerAcces is set. Bools are
            // flipped, ints become 700, uints 1500, TimeSpans 7:30, and anything else gets the
            // string "1, 2".
            FieldInfo[] fields = typeof(Params).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.Name != "ControlerAcces").ToArray();
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(saved);
                f.SetValue(saved, v is bool ? !(bool)v : v is int ? 700 : v is uint ? 1500u : v is TimeSpan ? (object)new TimeSpan(7, 30, 0) : "1, 2");
            }

            saved.Save();
            Params loaded = new Params();
            loaded.Load();

            // Comparing name=value strings makes a failure name the field that differs.
            foreach (FieldInfo f in fields)
                Assert.Equal(f.Name + "=" + f.GetValue(saved), f.Name + "=" + f.GetValue(loaded));
        }

        [Fact]
        public void UsersAreSavedAndArchivedDailyAndTheProgramRestartsAtTheListedHour()
        {
            DateTime later = DateTime.Now.AddHours(12);
            // The restart hour and the save time are both set twelve hours from now. Daily save
            // and archive go to the test folder.
            File.WriteAllText(ini, "[options]\nrestartAutoHours=" + later.Hour + "\n[save]\nSaveAutoActivated=1\nArchiveActivated=1\nSaveAutoDirectory=" + dir + "\nSaveAutoTime=" + later.ToString("HH:mm") + "\n");
            Start();
            Present("1 enrolled 12345");

            // AutoTasks is run with a time one day later, so the save, the archive and the restart
            // are all due.
            form.AutoTasks(DateTime.Now.AddDays(1));

            // The built Stop_handkey.exe beside the program starts handkeycontrol.exe again.
            Assert.Equal("autostart delay_sec=2", Restarted());
            // There is one user file per reader, and both designations start with Self.
            Assert.Equal(2, Directory.GetFiles(dir, "Self*.xml").Length);
            // The enrolled user is archived once for each reader.
            Assert.Equal(2, db.SelectInt("select count(*) from HANDKEY_USERS_ARCHIVE where ID = 12345 and LECTEUR in (1, 2)"));
        }

        /// <summary>
        /// The arguments of the handkeycontrol.exe that Stop_handkey started (its command line in
        /// /proc), which is ended at once, before its delay is over.
        /// </summary>
        static string Restarted()
        {
            // Scans /proc every 100 ms, up to 300 times, about 30 seconds.
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    string[] cmd;
                    // cmdline separates arguments with NUL. A process that ends during the scan
                    // makes the read fail and is skipped.
                    try { cmd = File.ReadAllText(Path.Combine(proc, "cmdline")).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries); }
                    catch (Exception) { continue; }
                    // Only the arguments after the exe name are returned, and every
                    // handkeycontrol.exe process is killed first.
                    int exe = Array.FindIndex(cmd, a => Path.GetFileName(a) == "handkeycontrol.exe");
                    if (exe < 0)
                        continue;
                    DMI.ProcessTools.KillProcess("handkeycontrol.exe");
                    return string.Join(" ", cmd, exe + 1, cmd.Length - exe - 1);
                }
            // null when no such process appears in time.
            return null;
        }

        [Fact]
        public void ManagementBadgesShowTheCountSwitchTheChecksAndOpenTheDoor()
        {
            // Without access row 2 person 10 has no right today, so her last pass only succeeds
            // with the access check switched off.
            Start("delete from ACCES where ID = 2");
            DMIHandReader r = Reader(1);

            string shown = Readers(() =>
            {
                // The function numbers 1, 3, 4 and 6 are added to 999900, padded and passed
                // through AddModuloDMI. Together they produce the count display, both checks
                // switched off and the door opened.
                foreach (int function in new int[] { 1, 3, 4, 6 })
                    HandReaderControl.Control.TestPassBadge(r, MIVENIX.Badge.AddModuloDMI("00000" + (999900 + function)));
            });

            Assert.Contains("bus 1] display \"Nbr Passages    \" / \"0 ", shown);
            Assert.False(r.AccesChecked || r.CreditChecked);
            // Both switched-off checks are also stored on the reader's LECTEUR_HANDKEY row.
            Assert.Equal(1, db.SelectInt("select count(*) from LECTEUR_HANDKEY where ID = 1 and NO_CONTROL_ACCES = 1 and NO_CONTROL_CREDIT = 1"));
            Assert.Contains("bus 1] door output: unlocked", shown);
            // Without the access check, her hand passes though she has no right today.
            Present("1 good_pass 12345");
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0"));
        }
    }
}
