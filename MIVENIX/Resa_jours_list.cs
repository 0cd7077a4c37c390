/*
 * Holds a week of reservation windows, each Item tying a day to reserve to an opening and a
 * closing moment. Those moments are stored as date0 plus a day number plus a time of day, so only
 * the day and the time carry meaning and a whole week compares on one line. The list answers
 * whether a moment falls in any window, whether a day can be reserved, and a date's closing
 * deadline. It saves and loads itself as a version, a count and the items.
 */
using System;
using System.Collections;
using System.IO;
using DMI;

namespace MIVENIX
{

    public class Resa_jours_list : SerializableDMI
    {
        public ArrayList list = new ArrayList();
        public class Item
        {
            /// <summary>
            /// The day number this window serves, compared with DayOfWeek_Lundi1 of the date asked.
            /// </summary>
            public byte jour_reserver;
            public DateTime debut;
            public DateTime fin;
            public int prestation;
            public int lecteur;

            static DateTime currentLundi(DateTime serveurdateTime)
            {                
                return DMIDateTime.lundiOfWeek(serveurdateTime).Date;
            }
            /// <summary>
            /// requis pour les taches du serveur
            /// </summary>
            /// <returns></returns>
            public int getDebutDayofWeek_lundi1()
            {
                return DMIDateTime.DayOfWeek_Lundi1(debut);
            }
            /// <summary>
            /// requis pour les taches du serveur
            /// </summary>
            /// <returns></returns>
            public int getFinDayofWeek_lundi1()
            {
                // Days since date0, which is the stored day number: a fin of date0 + 1 at 10:30
                // gives 1.
                return fin.Subtract(Resa_jours_list.date0).Days;
            }
            /// <summary>
            /// Date de début d'un jour a reserver par rapport a une date de resa
            /// </summary>
            /// <param name="jourAReserver"></param>
            /// <returns></returns>
            public DateTime getDebutJourAReserver(DateTime jourAReserver)
            {
                return currentLundi(jourAReserver).Add(TimeSpan.FromTicks(this.debut.Ticks));
            }
            /// <summary>
            /// Date de fin d'un jour a reserver par rapport a une date de resa
            /// </summary>
            /// <param name="jourAReserver"></param>
            /// <returns></returns>
            public DateTime getFinJourAReserver(DateTime jourAReserver)
            {
                DateTime currentMonday;
                // A window closing on a day number up to jour_reserver closes in the same week as
                // the date asked. A higher number means it closed in the week before.
                if (getFinDayofWeek_lundi1() <= this.jour_reserver)
                    currentMonday = currentLundi(jourAReserver);
                else
                    currentMonday = currentLundi(jourAReserver.AddDays(-7));
                // date0 is a Saturday, so a stored day n has DayOfWeek value n - 1, and this adds
                // n - 1 days to the lundiOfWeek day. Example: the default day-1 item, whose fin is
                // date0 + 1 at 10:30, has DayOfWeek 0 and gives that day at 10:30.
                return currentMonday.AddDays((int)this.fin.DayOfWeek).AddHours(fin.Hour).AddMinutes(fin.Minute);
            }
            /// <summary>
            /// Writes a byte day, debut ticks, fin ticks, then Int32 prestation and Int32 lecteur,
            /// and Deserialize reads them back in this order. DateTime Kind is not written, so
            /// loaded dates are Unspecified.
            /// </summary>
            public void Serialize(BinaryWriter writer)
            {
                writer.Write(this.jour_reserver);
                writer.Write(this.debut.Ticks);
                writer.Write(this.fin.Ticks);
                writer.Write(this.prestation);
                writer.Write(this.lecteur);
            }

            public void Deserialize(BinaryReader reader)
            {
                this.jour_reserver = reader.ReadByte();
                this.debut = new DateTime(reader.ReadInt64());
                this.fin = new DateTime(reader.ReadInt64());
                this.prestation = reader.ReadInt32();
                this.lecteur = reader.ReadInt32();
            }
        }
        /// <summary>
        /// Day numbers count from this date, 1899-12-30, which is a Saturday.
        /// </summary>
        public static DateTime date0 = new DateTime(1899, 12, 30);
        public bool resaOpenned(DateTime datetimeResa)
        {
            DateTime jour_reserv_datetime;
            foreach (MIVENIX.Resa_jours_list.Item item in this.list)
            {
                // Maps the moment asked onto the same date0 week as the items, using
                // DayOfWeekToInt for its day number.
                jour_reserv_datetime = date0.AddDays(DMIDateTime.DayOfWeekToInt(datetimeResa)).Add(datetimeResa.TimeOfDay);
                // The bounds are strict: a moment exactly at debut or fin is outside this item.
                if (jour_reserv_datetime > item.debut && jour_reserv_datetime < item.fin)
                {
                    return true;
                }
                // A window that runs past the week's end has debut after fin. Example: the default
                // day-1 item opens on day 5 at 11:00 and closes on day 1 at 10:30, so day 5 at
                // 15:00 and day 1 at 09:00 are both open.
                if (item.debut > item.fin) // passage sur deux jours de la semaine
                {
                    // par exemple du jeudi 15 h au vendredi 10h30
                    if (jour_reserv_datetime > item.debut) return true;
                    if (jour_reserv_datetime < item.fin) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Date de fin de resa pour le jour demandé en fonction du debut
        /// </summary>
        /// <param name="hourHeureAReserver"></param>
        /// <returns></returns>
        public DateTime getFinResaOfTodayRepas(DateTime hourHeureAReserver)
        {
            // The first item for this day gives the deadline. With no such item,
            // DMIDateTime.dateZero() is returned.
            int idayofWeek = DMIDateTime.DayOfWeek_Lundi1(hourHeureAReserver);
            foreach (Resa_jours_list.Item item in list)
                if (item.jour_reserver == idayofWeek)
                    return item.getFinJourAReserver(hourHeureAReserver);
            return DMIDateTime.dateZero();
        }
        public bool resaAllowedForThisDayOfWeek(DateTime jour_a_reserver)
        {
            int jour_a_reserver_lundi1 = DMIDateTime.DayOfWeek_Lundi1(jour_a_reserver);
            foreach (MIVENIX.Resa_jours_list.Item item in this.list)
            {
                if (item.jour_reserver == jour_a_reserver_lundi1)
                    return true;
            }
            return false;
        }
        public bool resaAllowedNow_ForThisDay(DateTime jour_a_reserver, DateTime serveurDateTime)
        {
            int jour_a_reserver_lundi1 = DMIDateTime.DayOfWeek_Lundi1(jour_a_reserver);
            foreach (MIVENIX.Resa_jours_list.Item item in this.list)
            {
                if (item.jour_reserver == jour_a_reserver_lundi1)
                {
                    // Only the first item for that day decides; a later item for the same day is
                    // never checked.
                    return item.getFinJourAReserver(jour_a_reserver) > serveurDateTime;
                }
            }
            return false;
        }
        public static Resa_jours_list resaJoursListDefaut(bool withMercredi)
        {
            Resa_jours_list resa = new Resa_jours_list();
            // Only the time of day of these two values is used, so today's date does not matter.
            DateTime heure_debut_resa = DateTime.Now.Date.AddHours(11);

            DateTime heure_fin_resa = DateTime.Now.Date.AddHours(10).AddMinutes(30);

            MIVENIX.Resa_jours_list.Item item_ = null;
            item_ = new MIVENIX.Resa_jours_list.Item();
            // Each window opens at 11:00 on the day before and closes at 10:30 on the day itself.
            // Day 1 opens on day 5 instead, and without day 3 the day-4 window opens on day 2.
            item_.jour_reserver = 1;
            item_.debut = date0.AddDays(5).Add(heure_debut_resa.TimeOfDay);
            item_.fin = date0.AddDays(1).Add(heure_fin_resa.TimeOfDay);
            resa.list.Add(item_);
            item_ = new MIVENIX.Resa_jours_list.Item();
            item_.jour_reserver = 2;
            item_.debut = date0.AddDays(1).Add(heure_debut_resa.TimeOfDay);
            item_.fin = date0.AddDays(2).Add(heure_fin_resa.TimeOfDay);
            resa.list.Add(item_);

            if (withMercredi)
            {
                item_ = new MIVENIX.Resa_jours_list.Item();
                item_.jour_reserver = 3;
                item_.debut = date0.AddDays(2).Add(heure_debut_resa.TimeOfDay);
                item_.fin = date0.AddDays(3).Add(heure_fin_resa.TimeOfDay);
                resa.list.Add(item_);
            }

            item_ = new MIVENIX.Resa_jours_list.Item();
            item_.jour_reserver = 4;
            if (withMercredi)
                item_.debut = date0.AddDays(3).Add(heure_debut_resa.TimeOfDay);
            else
                item_.debut = date0.AddDays(2).Add(heure_debut_resa.TimeOfDay);
            item_.fin = date0.AddDays(4).Add(heure_fin_resa.TimeOfDay);
            resa.list.Add(item_);

            item_ = new MIVENIX.Resa_jours_list.Item();
            item_.jour_reserver = 5;
            item_.debut = date0.AddDays(4).Add(heure_debut_resa.TimeOfDay);
            item_.fin = date0.AddDays(5).Add(heure_fin_resa.TimeOfDay);
            resa.list.Add(item_);

            return resa;
        }
        static int _versionClass = 1;
        /// <summary>
        /// Starts at the class version and is overwritten by Deserialize with the version read.
        /// Serialize always writes _versionClass, not this value.
        /// </summary>
        int _versionSerialisation = _versionClass;
        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        public void Deserialize(BinaryReader reader)
        {
            // Items are appended to the current list without clearing it, so loading into a filled
            // instance keeps the old items.
            this._versionSerialisation = reader.ReadInt32();

            int iCount = reader.ReadInt32();

            for (int i = 0; i < iCount; i++)
            {
                MIVENIX.Resa_jours_list.Item item = new MIVENIX.Resa_jours_list.Item();
                item.Deserialize(reader);
                this.list.Add(item);
            }

        }

        public void Deserialize(Stream stream)
        {
            // The reader is not disposed, so the stream stays open for the caller.
            BinaryReader reader = new BinaryReader(stream);
            Deserialize(reader);
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(_versionClass);
            bool b = true;
            // If any element is not an Item, the count is written as 0 and no items are saved.
            foreach (object item in this.list) if (!(item is Resa_jours_list.Item)) b = false;
            if (b)
            {
                writer.Write(this.list.Count);
                foreach (MIVENIX.Resa_jours_list.Item item in this.list)
                    item.Serialize(writer);
            }
            else
                writer.Write(0);
        }

        public void Serialize(Stream stream)
        {
            // The writer is flushed but not disposed, so the stream stays open.
            BinaryWriter writer = new BinaryWriter(stream);

            Serialize(writer);
            writer.Flush();

        }

    }
}
