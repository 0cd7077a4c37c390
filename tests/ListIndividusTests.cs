/*
 * Checks how CheckAccesModule loads people: the list from getListIndividus with badge lookup and
 * photo dates, one person's message, and photo reduction. WithPhotos empties and refills PHOTO in
 * the photo database before the module is built, so each test sees only its own photos. Png makes
 * fixed, noisy images whose side is chosen to fall above or below the reduction threshold.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class ListIndividusTests
    {
        /// <summary>The main and photo databases, PHOTO holding only these photos of people 10, 11…, taken on 2 January 2024, 3 January…</summary>
        static DataConnectionOCSAndPhoto WithPhotos(params byte[][] photos)
        {
            DataConnectionOCSAndPhoto connection = new DataConnectionOCSAndPhoto();
            // Cleared first so rows left by earlier tests cannot match a person here.
            connection.getDataConnectionPhoto().Exec("delete from PHOTO");
            for (int i = 0; i < photos.Length; i++)
            {
                FbCommand insert = new FbCommand("insert into PHOTO (INDIVIDU, PHOTO, DATE_HEURE) values (@individu, @photo, @date)");
                // Photo i belongs to person 10 + i, dated 2 + i January 2024 at 10:00. For
                // example, the second photo goes to person 11 on 3 January.
                insert.Parameters.AddWithValue("@individu", 10 + i);
                insert.Parameters.AddWithValue("@photo", photos[i]);
                insert.Parameters.AddWithValue("@date", new DateTime(2024, 1, 2 + i, 10, 0, 0));
                connection.getDataConnectionPhoto().Exec(insert);
            }
            return connection;
        }

        static byte[] Png(int side)
        {
            // Seed 1 makes the same side give the same bytes on every run. Random colours compress
            // badly, so a 600-pixel image is well over 200000 bytes, as the size test asserts.
            Random random = new Random(1);
            Bitmap image = new Bitmap(side, side);
            for (int x = 0; x < side; x++)
                for (int y = 0; y < side; y++)
                    image.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            MemoryStream png = new MemoryStream();
            image.Save(png, ImageFormat.Png);
            return png.ToArray();
        }

        [Fact]
        public void ListHoldsBadgedPupilsWithTheirPhotoDate()
        {
            CheckAccesModuleTests.Restaurant(
                "insert into DIVISION (ID, DESIGNATION) values (2, 'TEMPO 1')",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (11, 12346, 'BERNARD', 'Jean', 1, 1, 1)",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (12, 12347, 'MARTIN', 'Paul', 2, 1, 1)",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (13, null, 'DURAND', 'Luc', 1, 1, 1)",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (14, 12348, 'PETIT', 'Lea', 1, 1, 2)",
                "insert into BADGE (BADGE, BADGE_NUM) values (12345, 'AB12')");
            // Only person 10 gets a photo, so person 11 has none.
            CheckAccesModule module = new CheckAccesModule(WithPhotos(new byte[] { 1 }));

            // The exact ID order, 11 then 10, is part of the expectation.
            ListIndividuInfo list = module.getListIndividus(true, null);

            // other diners (12), people without a badge (13) and TEMPO classes (14) are left out
            Assert.Equal(new[] { 11, 10 }, list.individus.Cast<IndivInfoBase>().Select(i => i.ID).ToArray());
            Assert.Equal(new DateTime(2024, 1, 2, 10, 0, 0), list.getIndividu(10).photoDate);
            Assert.False(list.getIndividu(11).havePhoto());
            // Badge 12345 maps to BADGE_NUM 'AB12' in BADGE, so reading AB12 finds person 10.
            // After clear the lookup returns null.
            Assert.Equal(10, list.findIndividuBybadgeLu("AB12").ID);
            list.clear();
            Assert.Null(list.findIndividuBybadgeLu("AB12"));
        }

        [Fact]
        public void PersonsMessageIsLoaded()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("update INDIVIDU set MESSAGES = 'Allergie' where ID = 10");
            // General parameters are loaded from the same database before the person is.
            GeneralParams.loadGeneralParams(db);
            IndivInfo marie = new IndivInfo();
            marie.LoadIndivInfos(db, 10);

            marie.LoadMessage(db);

            Assert.Equal("Allergie", marie.message);
        }

        [Fact]
        public void PhotoAbove200kBIsReducedTo200x200Jpeg()
        {
            CheckAccesModuleTests.Restaurant();
            // One image above the threshold and one far below it.
            byte[] large = Png(600), small = Png(50);
            CheckAccesModule module = new CheckAccesModule(WithPhotos(large, small));

            Image reduced = Image.FromStream(new MemoryStream(module.getPhoto(10)));

            // Confirms the large PNG really crosses the threshold, so the reduction check means
            // something.
            Assert.True(large.Length > 200000);
            Assert.Equal(new Size(200, 200), reduced.Size);
            Assert.Equal(ImageFormat.Jpeg.Guid, reduced.RawFormat.Guid);
            // The small photo must come back byte for byte, unchanged.
            Assert.Equal(small, module.getPhoto(11));
        }
    }
}
