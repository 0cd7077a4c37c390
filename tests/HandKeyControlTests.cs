using System;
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
        /// The file the stand-in readers take hands from (RECOGSYS_INPUT, which run-tests.sh sets, as
        /// it sets the X display the window's timer needs), emptied.
        /// </summary>
        internal static string Hands()
        {
            string hands = Environment.GetEnvironmentVariable("RECOGSYS_INPUT");
            File.WriteAllText(hands, "");
            return hands;
        }

        [Fact]
        public void StartConnectsBothReadersAndBooksTheHandKeptInADatalog()
        {
            // Her rights are gone since: the pass kept in the datalog already happened, it is booked all the same.
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("delete from ACCES where ID = 2",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE) values (2, 'Self 2', 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (1, 1, 0, 1)",
                "insert into LECTEUR_HANDKEY (ID, BUSID, COMNUM, ACTIF) values (2, 2, 0, 1)");
            string hands = Hands();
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
