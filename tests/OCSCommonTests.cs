/*
 * Checks OCSCommon: every Service from C_NoService up to c_serviceEnd survives conversion to text
 * and back, and an unknown name gives C_NoService. RoundCurrency follows ArrondiVrai from an ini
 * file written in a fresh temporary directory.
 */
using System;
using System.IO;
using MIVENIX;
using Xunit;

namespace Tests
{
    public class OCSCommonTests
    {
        [Fact]
        public void ServiceNamesBothWaysAndRoundingSetByTheIniFile()
        {
            Assert.Equal("Réservation", OCSCommon.serviceToString(Service.C_Reservation));
            for (Service s = Service.C_NoService; s < Service.c_serviceEnd; s++)
                Assert.Equal(s, OCSCommon.serviceFromString(OCSCommon.serviceToString(s)));
            Assert.Equal(Service.C_NoService, OCSCommon.serviceFromString("inconnu"));

            // A unique directory per run keeps this ini apart from any other file of the same
            // name.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ocs" + Guid.NewGuid().ToString("N"))).FullName;
            string ini = Path.Combine(dir, "PelmenoCSv2.ini");
            try
            {
                OCSCommon common = new OCSCommon();
                // "[General]" here and "[general]" below both have to be read.
                File.WriteAllText(ini, "[General]\r\nArrondiVrai=1\r\n");
                common.LoadFromIniFile(ini);
                // With ArrondiVrai=1, 2.346 becomes 2.35; with 0, the next check expects 2.34.
                Assert.Equal(2.35m, common.RoundCurrency(2.346m));
                File.WriteAllText(ini, "[general]\r\nArrondiVrai=0\r\n");
                common.LoadFromIniFile(ini);
                Assert.Equal(2.34m, common.RoundCurrency(2.346m));
            }
            finally
            {
                // Recursive delete removes the ini along with the directory.
                Directory.Delete(dir, true);
            }
        }
    }
}
