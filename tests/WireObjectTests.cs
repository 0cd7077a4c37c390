/*
 * Round-trips each object that terminal and server exchange, through its own Serialize and
 * Deserialize and through SerializableDMIToByte. It compares a dump of every field taken before
 * and after. Values walks the whole object graph, so a field that is not written or read back
 * changes the string. Objects get distinct values field by field, and some are set to
 * serialization version 1 to cover that format too. PrestationInfos is only read, so its input is
 * built by hand from a Complement string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DMI;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>The objects terminal and server exchange, written and read back by their own Serialize/Deserialize.</summary>
    public class WireObjectTests
    {
        /// <summary>Every field of the object and of the objects and lists it holds.</summary>
        static string Values(object o)
        {
            // Compared by Ticks, so Kind plays no part.
            if (o is DateTime)
                return ((DateTime)o).Ticks.ToString();
            // Going through double with "R" drops the decimal scale, so 2.40m and 2.4m give the
            // same text.
            if (o is decimal)
                return ((double)(decimal)o).ToString("R", CultureInfo.InvariantCulture);
            // DictionaryEntry is a struct whose ToString gives only its type name, so it is walked
            // field by field instead.
            if (o == null || o is string || (o is ValueType && !(o is DictionaryEntry)))
                return "" + o;
            // Strings were handled above, so they are never split here into characters.
            if (o is IEnumerable)
                return "[" + string.Join(",", ((IEnumerable)o).Cast<object>().Select(Values)) + "]";
            string s = o.GetType().Name + "{";
            // Walking each base type with DeclaredOnly also reaches private fields of base
            // classes. Each field is listed once, at the level that declares it.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != "_dateTime") // SendCheckAccesInfo's creation time, not sent
                        s += f.Name + "=" + Values(f.GetValue(o)) + ";";
            return s + "}";
        }

        /// <summary>
        /// Returns the same object, so a version can be set inline in the array initializer.
        /// </summary>
        static T Version<T>(T o, int version) where T : SerializableDMI
        {
            o.setVersionSerialisation(version);
            return o;
        }

        /// <summary>
        /// Every value is built from id, so two people never share a field value. Two badge reads
        /// fill the badge list.
        /// </summary>
        static T Individu<T>(T i, int id) where T : IndivInfoBase
        {
            i.ID = id; i.NomPrenom = "DUPONT Marie " + id; i.Badge = "B" + id; i.divisionDes = "6A" + id;
            i.IsEleve = true; i.isForfait = true; i.message = "message " + id; i.photoDate = new DateTime(2024, 3, 4, 5, 6, id);
            i.addBadgeLu("0A" + id); i.addBadgeLu("1" + id);
            return i;
        }

        [Fact]
        public void EachObjectComesBackWithItsValues()
        {
            DateTime day = new DateTime(2024, 3, 4, 11, 30, 15);
            IndivInfoSolde solde = Individu(new IndivInfoSolde { codeRetour = codeAcces.Deja_Passe, NPreEncaissement = 2 }, 3);
            solde.soldeServices = new SoldeService[] {
                new SoldeService { service = Service.C_Restauration, sous_service = 2, solde = 12.5m, creditPassage = 4, prepaiement = true },
                new SoldeService { service = Service.C_Cafeteria, sous_service = 1, solde = -3.45m, creditPassage = 5 } };
            ListIndividuInfo list = new ListIndividuInfo { lastListIndividuMAJ_Ticks = day.Ticks };
            list.add(Individu(new IndivInfoBase(), 4));
            list.add(Individu(new IndivInfoBase(), 5));
            // id_ocs is above the 32-bit range, so it can only come back intact if written as a
            // 64-bit value.
            ResaInfos resa = new ResaInfos { id_ocs = 1L << 40, id_web = 6, codeRetour = codeAcces.Deja_Reserve, enregistrer = true, doDelete = true,
                jourOfResa = day, jourReserved = day.AddDays(1), lecteur = 7, prestation = 8, repas = 2 };
            IndividuResaInfos resas = new IndividuResaInfos { codeRetour = codeAcces.Resa_Fermee, individuInfos = Individu(new IndivInfoBase(), 9), dateheureServeur = day };
            resas.resas.Add(resa);
            // A second booking with most fields left at their defaults.
            resas.resas.Add(new ResaInfos { id_web = 10, jourReserved = day });
            IndividuResaInfos resasV1 = Version(new IndividuResaInfos { codeRetour = codeAcces.Resa_Fermee }, 1);
            resasV1.resas.Add(resa);

            SerializableDMI[] objects = {
                new CheckAccesInfos { codeRetour = codeAcces.Droits_Epuises, displaySolde = true, soldeService = -2.5m, creditRepas = 3, finDroits = day,
                    forceAccessAllowed = true, message = "message", countPassageOnReader = 4, countPassageOnService = 5, montantRepas = 3.45m,
                    individu = Individu(new IndivInfoBase(), 1), badge = new BadgeBase("0A12", 12, BadgeFonction.FB_LaisserPasser, BadgeType.BadgeTechnique),
                    essaiNouveauChamp = "essai", service = Service.C_Reservation, alarmCreditRepas = true, dateRepasResa = day.Date, dateheureServeur = day },
                Version(new CheckAccesInfos { codeRetour = codeAcces.Mauvais_Jour, message = "version 1", montantRepas = 1.2m, finDroits = day }, 1),
                new SendCheckAccesInfo(2, 3, true, true) { badge = "0A12", badgeOubliPass = "77", NPhotos = 4, isFullBadgeNum = false },
                new PassageInfos { badge = "0A12", count = 2, isForced = true, isManuel = true, jourHeure = day, prestation = 3, readerID = 4,
                    service = Service.C_Acces, userID = 5, isSecours = true },
                Version(new PassageInfos { badge = "0A13", count = 6, jourHeure = day, service = Service.C_Frais }, 1),
                resa, resas, resasV1,
                new ResaDeletedInfos { result = ResaDeletedInfos.Result.resa_closed, date_repas_resa = day, codeRetour = codeAcces.Resa_Fermee,
                    soldeService = 12.5m, displaySolde = true },
                Resa_jours_list.resaJoursListDefaut(true),
                Individu(new IndivInfoBase(), 2), solde, solde.soldeServices[0], list,
                new Encaissement { individu = 3, montant = 4.55m, mode = Encaissement.Mode.CB, service = Service.C_Cafeteria, sous_service = 2 },
                new BadgesGeneralParams { sites = new int[] { 12345, 507 } } };

            foreach (SerializableDMI o in objects)
            {
                MemoryStream written = new MemoryStream();
                o.Serialize(written);
                // Each type needs a public parameterless constructor to be created here.
                SerializableDMI read = (SerializableDMI)Activator.CreateInstance(o.GetType());
                read.Deserialize(new MemoryStream(written.ToArray()));
                Assert.Equal(Values(o), Values(read));

                SerializableDMI fromBytes = (SerializableDMI)Activator.CreateInstance(o.GetType());
                SerializableDMIToByte.fromByte(SerializableDMIToByte.toByte(o), fromBytes);
                Assert.Equal(Values(o), Values(fromBytes));
                // The byte helper must also produce exactly the bytes that Serialize writes to a
                // stream.
                Assert.Equal(written.ToArray(), SerializableDMIToByte.toByte(o));
            }

            // A person with balances written and read through a reference to its base class.
            MemoryStream viaBase = new MemoryStream();
            ((IndivInfoBase)solde).Serialize(viaBase);
            // Declared as the base type but created as IndivInfoSolde: Deserialize through that
            // reference must still read the balances. Values also compares the type name.
            IndivInfoBase soldeRead = new IndivInfoSolde();
            soldeRead.Deserialize(new MemoryStream(viaBase.ToArray()));
            Assert.Equal(Values(solde), Values(soldeRead));

            // PrestationInfos is only read: one complement with its id, service and weekly access rules.
            Complement complement = new Complement();
            complement.setValue("id", "5");
            complement.setValue("service", ((int)Service.C_Acces).ToString());
            complement.setValue("accesHebdo", "lun,08:00-12:00/");
            MemoryStream stream = new MemoryStream();
            // BinaryWriter.Write(string) writes a length prefix before the text.
            new BinaryWriter(stream).Write(complement.ToString());
            PrestationInfos prestation = new PrestationInfos();
            prestation.Deserialize(new MemoryStream(stream.ToArray()));
            // The expected access rules are parsed from the same text, so both sides go through
            // AccesHebdo alike.
            Assert.Equal("PrestationInfos{_id=5;_service=C_Acces;_accesHebdo=" + Values(new AccesHebdo("lun,08:00-12:00/")) + ";}", Values(prestation));
        }
    }
}
