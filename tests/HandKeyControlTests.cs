using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using HandKeyControl;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class HandKeyControlTests
    {
        /// <summary>
        /// The window's timer needs an X display: without one, a virtual one. Windows Forms
        /// connects to it first and stays connected, so Xvfb -terminate ends when this process does.
        /// </summary>
        internal static void EnsureDisplay()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            Process x = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -terminate -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + x.StandardOutput.ReadLine());
            Application.DoEvents();
        }

        [Fact]
        public void StartConnectsBothReadersAndBooksTheHandKeptInADatalog()
        {
            EnsureDisplay();
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "insert into LECTEUR (ID, DESIGNATION, SERVICE) values (2, 'Self 2', 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (1, 1, 0, 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (2, 2, 0, 1)");
            string hands = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("RECOGSYS_INPUT", hands);
            TextWriter console = Console.Out;
            StringWriter readers = new StringWriter();
            Console.SetOut(readers);
            try
            {
                Assert.True(Program.Start(new string[] { "autostart", "no_load" }, new MainForm()));
                Params.Parametres.SavePurge = true;
                // A hand presented on reader 1 while the program was not polling.
                File.WriteAllText(hands, "1 good_pass 12345\n");
                HandReaderControl.Control.StartPolling();
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(hands);
            }

            Assert.Equal(2, HandReaderControl.Control.GetReaders().Count);
            foreach (DMIHandReader r in HandReaderControl.Control.GetReaders())
                Assert.True(r.ReponseOK());
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and REFUS = 0"));
            Assert.Contains("bus 1] display \"- CONNEXION OK -\"", readers.ToString());
            Assert.Contains("bus 2] display \"- CONNEXION OK -\"", readers.ToString());
            Program.Stop();
        }
    }
}
