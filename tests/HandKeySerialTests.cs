/*
 * Drives the hand-key program end to end over serial devices. Each test opens SerialDevice ports
 * by number and seeds the database and ini through Start. It then writes barcodes on a port or
 * appends hand events to the RECOGSYS_INPUT file. Until then waits for a PASSAGE row, a console
 * line in readers, a message in log, or bytes received on a device. Start and Stop must bracket
 * every test: Start writes the shared ini, redirects the console and starts the program, and Stop
 * undoes all three.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using HandKeyControl;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>handkeycontrol's serial devices, each played on a pty pair, with the stand-in hand readers.</summary>
    [Collection("database")]
    public class HandKeySerialTests
    {
        /// <summary>
        /// Fixed path beside the test binaries. Start writes it before the program starts and Stop
        /// deletes it, so every test in the class reuses the same file.
        /// </summary>
        static readonly string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HandKeyControl.ini");
        /// <summary>
        /// Takes everything the program prints once Start redirects the console. Tests search its
        /// whole text, so a line counts no matter when it was printed.
        /// </summary>
        readonly StringWriter readers = new StringWriter();
        /// <summary>
        /// Filled by the OnMsg handler under a lock on the list itself.
        /// </summary>
        readonly List<string> log = new List<string>();

        /// <summary>Person 10 (badge 12345) with rights, hand readers 1 (badge port COM9) and 2, the statements run, then the program started with these settings.</summary>
        DataConnectionOCS Start(string settings, params string[] sql)
        {
            // Reader 1 gets COMBADGE 9, matching the SerialDevice(9, …) the tests open as its
            // badge port. Reader 2 has no badge port. Both readers are active.
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("insert into SITES (ID) values (1)",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE) values (2, 'Self 2', 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, COMBADGE, ACTIF) values (1, 1, 0, 9, 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (2, 2, 0, 1)");
            // Runs after the base rows, so a test can override them, as the COM4 test does with an
            // update of reader 1.
            TestDatabase.Exec(db, sql);
            // Written before Program.Start so the program reads these settings when it starts.
            File.WriteAllText(ini, settings);
            HandKeyControlTests.Hands();
            // Redirected before the program starts, so its first console lines, including reader
            // output, already land in readers.
            Console.SetOut(readers);
            Program.Start(new string[] { "autostart", "no_load" }, new MainForm());
            // A handler only receives events raised after it is attached, so messages raised
            // before this line never reach log.
            HandReaderControl.Control.OnMsg += (msg, type) => { lock (log) log.Add(msg); };
            HandReaderControl.Control.StartPolling();
            return db;
        }

        void Stop()
        {
            // Stops the program, then puts the console back on real standard output. AutoFlush
            // stops later writes from waiting in a buffer.
            Program.Stop();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            File.Delete(ini);
        }

        /// <summary>Lets the program run (its window timer polls the readers) until the condition holds.</summary>
        static bool Until(Func<bool> condition, int ms = 8000)
        {
            // Pumps window messages, checks the condition, then sleeps 20 ms, until ms have
            // passed. With the default 8000 ms that is about 400 checks. A false result means the
            // condition never held, which the negative checks rely on with shorter waits.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            {
                Application.DoEvents();
                if (condition())
                    return true;
            }
            return false;
        }

        static string Barcode(int site, int num)
        {
            // Pads the site to five digits and the number to six. For example, 1 and 12345 give
            // 00001012345, which is then passed through AddModuloDMI.
            return MIVENIX.Badge.AddModuloDMI(site.ToString("00000") + num.ToString("000000"));
        }

        [Fact]
        public void BadgeOnTheBadgePortIsCheckedAsAHandAndAManagementBadgeDoesItsFunction()
        {
            using (SerialDevice badgePort = new SerialDevice(9, 9600))
            {
                DataConnectionOCS db = Start("[general]\ncom=1\n");
                try
                {
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    // One granted passage for person 10 at reader 1 shows the badge read on COM9
                    // went through reader 1's check.
                    Assert.True(Until(() => db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and REFUS = 0") == 1));
                    Assert.True(Until(() => readers.ToString().Contains("bus 1] door output: unlocked")));
                    // The test name calls this site-0 number a management badge; its effect is
                    // seen as "Nbr Passages" in the console output.
                    badgePort.Port.Write(Barcode(0, 999901) + "\r");
                    Assert.True(Until(() => readers.ToString().Contains("Nbr Passages")));
                }
                finally
                {
                    Stop();
                }
            }
        }

        [Fact]
        public void ReaderSwitchedOffInTheReadersWindowReadsNoBadgeAndSwitchedOnAgainAnswersAndDoes()
        {
            using (SerialDevice badgePort = new SerialDevice(9, 9600))
            {
                DataConnectionOCS db = Start("[general]\ncom=1\n");
                try
                {
                    string passages = "select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0";
                    ReadersForm window;
                    // Unticking IsActif for reader 1 in the readers window switches that reader
                    // off.
                    DataGridViewRow row = HandKeyJobsTests.ReadersWindowRow(out window, 1);
                    row.Cells["IsActif"].Value = false;
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    // Negative check: the 1500 ms wait must run out with no granted passage.
                    Assert.False(Until(() => db.SelectInt(passages) > 0, 1500));

                    // Ticked again and the window closed before the same badge is sent. It must
                    // now be granted and leave reader 1 in Reponse_OK.
                    row.Cells["IsActif"].Value = true;
                    window.Close();
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");

                    Assert.True(Until(() => db.SelectInt(passages) > 0));
                    Assert.True(Until(() => HandReaderControl.Control.GetReader(1).State == States.Reponse_OK));
                }
                finally
                {
                    Stop();
                }
            }
        }

        [Fact]
        public void ReaderConnectedWithABadgePortReadsItAgainAfterAStopThoughAnotherPortCannotOpen()
        {
            using (SerialDevice badgePort = new SerialDevice(8, 9600))
            {
                // Reader 1's badge port COM4 has no device.
                DataConnectionOCS db = Start("[general]\ncom=1\n", "update LECTEUR_HANDKEY set COMBADGE = 4 where ID = 1");
                try
                {
                    // Connects another reader before a full stop and restart of polling. The badge
                    // on device 8 must then still give exactly one passage at LECTEUR 2, despite
                    // COM4.
                    HandReaderControl.Control.ConnectReader(0, "Self 3", 3, 8, 2, true);
                    HandReaderControl.Control.StopPolling();
                    HandReaderControl.Control.RestartPolling();

                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    Assert.True(Until(() => db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 2 and REFUS = 0") == 1));
                }
                finally
                {
                    Stop();
                }
            }
        }

        [Fact]
        public void ProxReaderIgnoresTheSameBadgeWithinASecond()
        {
            using (SerialDevice badgePort = new SerialDevice(9, 9600))
            {
                // lecteurIsProx=1 turns on the prox behaviour under test.
                DataConnectionOCS db = Start("[general]\ncom=1\n[options]\nlecteurIsProx=1\n");
                try
                {
                    string passages = "select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0";
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    // 300 ms between two identical reads keeps the second read within a second of
                    // the first.
                    Thread.Sleep(300);
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    // The 1500 ms wait must time out with the count still 1.
                    Assert.False(Until(() => db.SelectInt(passages) > 1, 1500));
                    Assert.Equal(1, db.SelectInt(passages));
                    // At least 1800 ms (300 + 1500) have passed since the first read, so this
                    // third read must be counted, making 2.
                    badgePort.Port.Write(Barcode(1, 12345) + "\r");
                    Assert.True(Until(() => db.SelectInt(passages) == 2));
                }
                finally
                {
                    Stop();
                }
            }
        }

        [Fact]
        public void KitchenCountersGetTheStartThenEachPassAndASilentOneIsLogged()
        {
            using (SerialDevice answering = new SerialDevice(7, 1200, 5))
            using (SerialDevice silent = new SerialDevice(6, 1200))
            {
                // Both counters are listed: device 7 answers and device 6 stays silent.
                Start("[general]\ncom=1\n[compteur]\nCompteurs=7,6,\n");
                try
                {
                    Assert.Equal("\u00020SZ\u0003", answering.Received("\u0003"));
                    Assert.Equal("\u00020SZ\u0003", silent.Received("\u0003"));
                    // The counter on com6 gets no answer, and the program reports it through
                    // OnMsg.
                    Assert.Contains(log, m => m.Contains("Compteur com6 ne répond pas"));
                    Thread.Sleep(5000);
                    // One good pass for badge 12345 on reader 1, fed through the hand input file.
                    File.AppendAllText(Environment.GetEnvironmentVariable("RECOGSYS_INPUT"), "1 good_pass 12345\n");
                    // The answering counter's text must end with the pass frame. The silent one
                    // receives no "0C" within 500 ms.
                    Assert.True(Until(() => answering.Text.EndsWith("\u00020C0001\u0003")));
                    Assert.DoesNotContain("0C", silent.Received("0C", 500));
                }
                finally
                {
                    Stop();
                }
            }
        }

        [Fact]
        public void PoleDisplayShowsTheWaitMessageAndMirrorsItsReadersUntilOutOfService()
        {
            using (SerialDevice display = new SerialDevice(5, 9600))
            {
                // The display is on device 5, with the reader list it mirrors given in
                // AfficheurListLecteurs.
                Start("[general]\ncom=1\n[options]\nAfficheurComNum=5\nAfficheurListLecteurs=23:2;5:1\n");
                string hands = Environment.GetEnvironmentVariable("RECOGSYS_INPUT");
                try
                {
                    // The wait message must reach the display right after start.
                    Assert.Contains("Tapez votre code  et posez votre main", display.Received("main"));
                    // A pass on reader 2 must open its door. Read together with the final count,
                    // it must not put the surname on the display.
                    File.AppendAllText(hands, "2 good_pass 12345\n");
                    Assert.True(Until(() => readers.ToString().Contains("bus 2] door output: unlocked")));
                    File.AppendAllText(hands, "1 good_pass 12345\n");
                    // After the reader 1 pass, the surname appears and then the wait message
                    // returns after it.
                    Assert.True(Until(() => display.Text.Contains("DUPONT")));
                    Assert.True(Until(() => display.Text.Substring(display.Text.IndexOf("DUPONT")).Contains("et posez votre main")));
                }
                finally
                {
                    Stop();
                }
                // Read after Stop: shutting down must send "Hors service".
                string shown = display.Received("Hors service");
                Assert.Contains("Hors service", shown.Substring(shown.LastIndexOf('\u001b')));
                // Splitting on the surname gives 2 parts only if it occurs once, so only the
                // reader 1 pass showed it.
                Assert.Equal(2, shown.Split(new string[] { "DUPONT" }, StringSplitOptions.None).Length);
            }
        }
    }
}
