/*
 * Checks that a counter manager, polling on its own timer with its own connection, sends the
 * passage and reservation counts to a serial counter on port 7 and to a virtual counter. It also
 * checks that the manager updates them after an access check records a new passage. The test seeds
 * one reservation row, starts the manager, and waits until the serial device has received each
 * expected frame. It stops the manager before reading the counts that the event collected.
 */
using System.Collections.Generic;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class CompteurManagerTests
    {
        [Fact]
        public void CountersShowThePassagesAndReservationsAndFollowANewPassage()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "insert into PASSAGE (ID, SERVICE, REFUS, FORCED, DATE_REPAS_RESA, IDREPAS) values (gen_id(PASSAGE, 1), 4, 0, 0, current_date, 2)");
            // The serial counter counts service 1 and reads only reader 1. The virtual counter
            // counts service 4, which is the service of the seeded reservation row.
            CompteurDMI serial = new CompteurDMI(new CompteurConfig { id = 1, com = 7, service = 1, lecteurs = "1" });
            CompteurDMI screen = new CompteurDMI(new CompteurConfig { id = 2, virtuel = true, service = 4 });
            // The manager polls on its timer thread, with a connection of its own.
            CompteurManager manager = new CompteurManager(new DataConnectionOCS(), new List<CompteurDMI> { serial, screen });
            Dictionary<int, int> shown = new Dictionary<int, int>();
            // The handler runs on the manager's timer thread, so writes to the dictionary are
            // locked. The last count reported for each counter id is the one kept.
            manager.OnCountChange += (sender, e) => { lock (shown) shown[e.compteurID] = e.count; };
            using (SerialDevice device = new SerialDevice(7, 1200))
            {
                manager.start();
                // The first frame sent to the device is awaited before any passage is made, so it
                // carries the initial count.
                Assert.EndsWith("\u00020C0000\u0003", device.Received("0C0000"));

                new CheckAccesModule(db).checkAcces(CheckAccesModuleTests.Person(10, 1));

                // After the access check of person 10 on reader 1, the frame sent changes from
                // 0C0000 to 0C0001.
                Assert.EndsWith("\u00020C0001\u0003", device.Received("0C0001"));
                manager.stop();
            }
            Assert.Equal(1, shown[1]);
            Assert.Equal(1, shown[2]);
            // Every frame got an answer, so the serial counter ends in Reponse_OK.
            Assert.Equal(States.Reponse_OK, serial.state);

            // This counter is neither virtual nor given a com port, and it must still start and
            // pass its test.
            CompteurDMI noDisplay = new CompteurDMI(new CompteurConfig { id = 3, service = 1 });
            Assert.True(noDisplay.start() && noDisplay.test());
            noDisplay.stop();
        }
    }
}
