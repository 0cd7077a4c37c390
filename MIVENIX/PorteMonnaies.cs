/*
 * Computes one individual's catering wallet balances for the current term and loads their
 * cafeteria, fees and photocopy wallets. CalculSolde reads the flat-rate and ticket wallets and
 * prices the flat rate. It then gathers the grants and aids not yet processed and hands the totals
 * to Ventilation, which splits them across the two wallets. The methods share state: CalculSolde
 * lazily builds the static TrimestreInfo.trimestreInfo and ParamBourses.paramBourses caches and
 * sets FIndividu, which the aid calculation and the cafeteria and fees loaders read. CalculSolde
 * must therefore run before those loaders and before getSoldeResto. ParamBourses holds the grant
 * switches read from the single PARAM_BOURSES row.
 */
using System;
using System.Windows.Forms;
using System.Data;
using static MIVENIX.OCSCommon;
using DMI;



namespace MIVENIX
{
    /// <summary>
    /// Holds the catering, fees and cafeteria wallets of the individual last passed to CalculSolde,
    /// plus the grant and aid results of that run; an instance can be reused for several
    /// individuals because CalculSolde recreates the catering wallets each time.
    /// </summary>
    public class PorteMonnaiesIndiv : DataConnectedOCS
    {

        /// <summary>
        /// Grant type ids flagged TRAITER=1 for the individual, rebuilt on each CalculSolde that
        /// gets past the postpayment early return; otherwise it keeps the list of an earlier call.
        /// </summary>
        int[] ListBoursesTreated = null;
        /// <summary>
        /// Set by CalculSolde and read by CalculAidesTotal, loadQuotientFamilialInfos,
        /// loadPorteMonnaieCafet and loadPorteMonnaieFrais; it is 0 until CalculSolde has run.
        /// </summary>
        int FIndividu;

        /// <summary>
        /// The flat-rate and ticket wallets are replaced by every CalculSolde; the fees and
        /// cafeteria wallets are only created by their load methods and stay null until then.
        /// </summary>
        public PorteMonnaieForfait PMForfait;
        public PorteMonnaieTicket PMTicket;
        public PorteMonnaieFrais PMFrais;
        public PorteMonnaieCafet PMCafet;

      
       /// <summary>
       /// Set only by the CalculSolde overload that takes a tariff; the one-argument overload never
       /// clears it, so later calls keep filtering on the last tariff given.
       /// </summary>
       Tarif _tarif = null;



      static bool use_POSTPAIEMENT_IF_PRELEV;


        /// <summary>
        /// Created only when the quotient feature is on at construction time; code that uses it
        /// first checks QuotientFamilial.useQuotientFamilial.
        /// </summary>
        public QuotientFamilial quotientFamilial = null;

        /// <summary>
        /// Reset to 0 at the start of CalculSolde and set from Ventilation.ExcedentPayable at its
        /// end; it stays 0 when CalculSolde returns early.
        /// </summary>
        public decimal ExcedentBoursePayable = 0m;

        /// <summary>
        /// True after CalculSolde stopped at the postpayment check, meaning no grants or aids were
        /// computed in that run.
        /// </summary>
        public bool nocheckFinanceDoneSuitePostpaiement = false;
        /// <summary>
        /// The static quotient parameters are loaded before the flag is read, so the flag reflects
        /// this connection's settings when deciding whether to build quotientFamilial.
        /// </summary>
        public PorteMonnaiesIndiv(DataConnectionOCS v_dataConnection):base(v_dataConnection)
        {
            QuotientFamilial.loadQuotientFamilialParams(v_dataConnection);
            if (QuotientFamilial.useQuotientFamilial)
                this.quotientFamilial = new QuotientFamilial(v_dataConnection);

        }

        /// <summary>
        /// Checks a raw grant or reduction definition id against the treated list built in
        /// CalculSolde.
        /// </summary>
        private bool IsBourseTreated(int val)
        {
            return DMICompare.In(val, ListBoursesTreated);
        }

        /// <summary>
        /// Same check for a TypeBourse value, cast to its integer id.
        /// </summary>
        private bool IsBourseTreated(TypeBourse val)
        {
            return DMICompare.In((int )val, ListBoursesTreated);
        }




        /// <summary>
        /// Stores the tariff for this and all later calls, then runs the normal calculation, which
        /// uses it to skip postpaid wallets and to filter quotient handling.
        /// </summary>
        public void CalculSolde(int vindividu,Tarif vTarif)
        {
            this._tarif = vTarif;
            CalculSolde(vindividu);
        }

        /// <summary>
        /// Prorates the flat rate by the fraction of days paid on this wallet's receipts. For
        /// example, receipts of 30/60 and 15/60 days give 0.75, and 0.75 × 200 = 150. With no
        /// receipts the SUM is NULL, read as 0.
        /// </summary>
        public decimal calculRO_FromNJoursEncaissements(int pmid, decimal mtForfait)
        {

            // Cast to numeric(10,3) so each days ratio keeps its fractional part; only FINANCES
            // rows with TYPE_ENREG = 2 linked to this wallet through VENTILATION.ENCAISSEMENT
            // count.
            decimal FromEncaiss = getDataConnection().SelectDecimal(@" select sum(cast(f.NB_JOURS as numeric(10, 3)) / cast(f.JOURS_THEO as numeric(10, 3) )) 
  from VENTILATION v join FINANCES f on v.ENCAISSEMENT = f.id and f.TYPE_ENREG = 2 
  where v.PORTE_MONNAIE = " + pmid.ToString());

            return FromEncaiss * mtForfait;
        }


        /// <summary>
        /// Reads both catering wallets, prices the flat rate, and, unless the tariff's wallet is
        /// postpaid, accumulates untreated grants, the principle discount, the quotient grant and
        /// the reduction into amounts to pay or to deduct before letting Ventilation split them.
        /// </summary>
        public void CalculSolde(int vindividu)
        {

            // Fresh wallets and reset outputs, so values from a previous individual never leak
            // into this run.
            PMForfait = new PorteMonnaieForfait();
            PMTicket = new PorteMonnaieTicket();
            nocheckFinanceDoneSuitePostpaiement = false;
            ExcedentBoursePayable = 0m;

            FIndividu = vindividu;
            DataTable dt;

            // Shared static caches are built once on first use and reused by later calls and other
            // instances without reloading.
            if (TrimestreInfo.trimestreInfo == null)
                TrimestreInfo.trimestreInfo = new TrimestreInfo(getDataConnection(), true);

            if (ParamBourses.paramBourses == null)
                ParamBourses.paramBourses = new ParamBourses(getDataConnection(), true);

            string TrimestreCourant = TrimestreInfo.trimestreInfo.trimestre.ToString();
            string AnneeCourante = TrimestreInfo.trimestreInfo.annee.ToString();


            PMForfait.trimestre = TrimestreInfo.trimestreInfo.trimestre;
            PMForfait.Annee = TrimestreInfo.trimestreInfo.annee;
            PMTicket.trimestre = TrimestreInfo.trimestreInfo.trimestre;
            PMTicket.Annee = TrimestreInfo.trimestreInfo.annee;

            // Quotient data is loaded only if the feature is on and the tariff, when given, uses
            // it; without a tariff it also requires the individual to have a quotient tariff.
            if (QuotientFamilial.useQuotientFamilial && (this._tarif == null || this._tarif.useQuotientfamilial))
            {
                if (this._tarif == null)
                {
                    if (QuotientFamilialFunctions.individusHasTarifQuotient(FIndividu, getDataConnection()))
                        loadQuotientFamilialInfos();
                }
                else
                    loadQuotientFamilialInfos();
            }

          

            // The returned id is read back and dt.Rows[0] is taken directly, so a missing wallet
            // row makes this method throw.
            PMForfait.IDPorteMonnaie = PorteMonnaieDB.getPorteMonnaieID(getDataConnection(), this.FIndividu, (int)Service.C_Restauration, (int)FORFAIT_OR_TICKET.forfait, TrimestreInfo.trimestreInfo.trimestre, TrimestreInfo.trimestreInfo.annee);
            
            dt = getDataConnection().Select("select *  from PORTE_MONNAIE where ID=" + PMForfait.IDPorteMonnaie.ToString());
            DataRow dr = dt.Rows[0];
            // Integer flags are true only when equal to 1; a NULL column leaves the wallet's
            // default.
            if (dr["Prepaiement"] != System.DBNull.Value)
                PMForfait.Prepaiement = ((int)dr["Prepaiement"] == 1);

            if (dr["RESPECT_REGIME"] != System.DBNull.Value)
                PMForfait.respect_regime = ((int)dr["RESPECT_REGIME"] == 1);

            if (dr["paye"] != System.DBNull.Value)
                PMForfait.Payed = (decimal)dr["paye"];

            if (dr["Remise_Ordre"] != System.DBNull.Value)
                PMForfait.RemiseOrdre = (decimal)dr["Remise_Ordre"];

            if (dr["bourses"] != System.DBNull.Value)
                PMForfait.BoursesTraited = (decimal)dr["bourses"];

            if (dr["aides"] != System.DBNull.Value)
                PMForfait.Aides = (decimal)dr["aides"];

            if (dr["Solde_Anterieur"] != System.DBNull.Value)
                PMForfait.Solde_Anterieur = (decimal)dr["Solde_Anterieur"];

            if (!dr.IsNull("PRELEVEMENT"))
                PMForfait.PrelevementAuto = ((int)dr["PRELEVEMENT"] == 1);
 
            PMForfait.IsCurrentPorteMonnaie = true;


            // The flat-rate amount is priced only with no tariff, or a flat-rate tariff that is
            // prepaid or when postpaid balances are shown; otherwise montant keeps its default,
            // which also feeds the aid base below.
            if (_tarif == null || (_tarif.Forfait &&(
                PMForfait.IsPrepaiement(_tarif.paiementType)
                || ReaderBase.displaySoldePostpaiementGeneral))
                )
            {
              
                // With the quotient feature on, the quotient-aware database function replaces the
                // standard one; both take individual, term and year.
                if (QuotientFamilial.useQuotientFamilial)
                    dt = getDataConnection().Select
                    (
                    "select * from GET_MT_FORFAIT_QT(" + FIndividu.ToString() + "," + TrimestreCourant + "," + AnneeCourante + ")"
                    );
                else
                    dt = getDataConnection().Select
                    (
                    "select * from GETMONTANTFORFAIT(" + FIndividu.ToString() + "," + TrimestreCourant + "," + AnneeCourante + ")"
                    );
               

                // Column 0 is the flat-rate amount and column 1 the amount used as the principle
                // discount base; the value arrives boxed as float, so it is unboxed to float
                // before becoming decimal and rounded.
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][0] != System.DBNull.Value)
                        PMForfait.montant = OCS_Common.RoundCurrency((decimal)(float)dt.Rows[0][0]);

                    if (dt.Rows[0][1] != System.DBNull.Value)
                        PMForfait.MontantRemisePrincipe = OCS_Common.RoundCurrency((decimal)(float)dt.Rows[0][1]);
  
                }


            }



            // The ticket wallet is read like the flat-rate one, except that it takes consumption
            // totals instead of Remise_Ordre.
            PMTicket.IDPorteMonnaie = PorteMonnaieDB.getPorteMonnaieID(getDataConnection(), this.FIndividu, (int)Service.C_Restauration, (int)FORFAIT_OR_TICKET.ticket, TrimestreInfo.trimestreInfo.trimestre, TrimestreInfo.trimestreInfo.annee);
            dt = getDataConnection().Select("select * from PORTE_MONNAIE where ID=" + PMTicket.IDPorteMonnaie.ToString());
            dr = dt.Rows[0];

            if (dr["Prepaiement"] != System.DBNull.Value)
                PMTicket.Prepaiement = ((int)dr["Prepaiement"] == 1);

            if (dr["RESPECT_REGIME"] != System.DBNull.Value)
                PMTicket.respect_regime = ((int)dr["RESPECT_REGIME"] == 1);

            if (dr["paye"] != System.DBNull.Value)
                PMTicket.Payed = (decimal)dr["paye"];

            if (dr["bourses"] != System.DBNull.Value)
                PMTicket.BoursesTraited = (decimal)dr["bourses"];

            if (dr["aides"] != System.DBNull.Value)
                PMTicket.Aides = (decimal)dr["aides"];

            if (dr["Solde_Anterieur"] != System.DBNull.Value)
                PMTicket.Solde_Anterieur = (decimal)dr["Solde_Anterieur"];

            if (dr["CONSOMME"] != System.DBNull.Value)
                PMTicket.consomme = (decimal)dr["CONSOMME"];


            if (dr["CONSOMME_REMISEPRINCIPE"] != System.DBNull.Value)
                PMTicket.ConsommeRemisePrincipe = (decimal)dr["CONSOMME_REMISEPRINCIPE"];

            if (!dr.IsNull("PRELEVEMENT"))
                PMTicket.PrelevementAuto = ((int)dr["PRELEVEMENT"] == 1);

  

            PMTicket.IsCurrentPorteMonnaie = true;

            // With a non-quotient tariff, the run stops here if that tariff's wallet is postpaid;
            // Forfait picks exactly one of the two checks, and the grant lists, aids and excess
            // are then left uncomputed.
            if (_tarif != null)
            {
                if (!_tarif.useQuotientfamilial)
                {
                    if (_tarif.Forfait)
                        if (!PMForfait.IsPrepaiement(_tarif.paiementType))
                        {
                            nocheckFinanceDoneSuitePostpaiement = true;
                            return;
                        }

                    if (!_tarif.Forfait)
                        if (!PMTicket.IsPrepaiement(_tarif.paiementType))
                        {
                            nocheckFinanceDoneSuitePostpaiement = true;
                            return;
                        }
                }
            }

            // Grants land in one of two pools: an amount paid out or an amount deducted. A third
            // sum of selected grant types serves as the base for the calculated grants below.
            decimal BoursesPayableDejaTraitees=0m;
            decimal BoursesNonTraiteAPayer=0m;
            decimal BoursesNonTraiteADeduire=0m;
            DataTable dtIndiv, dtBourses, dt2;
            int i;
            AidesTotal aidestotal;
            int RemisePrincipePourcent;

            Ventilation ventil = new Ventilation();


            // The individual's grant settings row; later steps read Rows[0] inside try blocks, so
            // a missing row only disables those steps.
            dtIndiv = getDataConnection().Select("select * from BOURSE_INDIV where individu=" + this.FIndividu.ToString());

            dt = getDataConnection().Select("select BOURSE from BOURSES where TRAITER=1 and individu=" + this.FIndividu.ToString());
            ListBoursesTreated = new int[dt.Rows.Count];
            for (i = 0; i < dt.Rows.Count; i++)
                ListBoursesTreated[i] = (int)dt.Rows[i][0];

            // Only active, untreated grant amounts are listed, with the paye flag in column 0, the
            // amount in column 1 and the type in column 2.
            dt = getDataConnection().Select("select paye, montant, TYPE_BOURSE  from MONTANT_BOURSES_ONE_INDIV(" + this.FIndividu.ToString() + ",0) where actif=1 and traiter=0");


            foreach (DataRow dr2 in dt.Rows)
            {
                // Each row goes to one pool: for rows (paye 0, 100) and (paye 1, 50) the deduct
                // pool gets 100 and the pay pool 50.
                if ((int)dr2[0] == 0)
                    BoursesNonTraiteADeduire += (decimal)dr2[1];
                else
                    BoursesNonTraiteAPayer += (decimal)dr2[1];


                // These types are counted again into a separate sum. That sum is the
                // base the principle discount, the quotient grant and the reduction read as
                // SommeBourse.
                if (DMI.DMICompare.In(dr2[2], (int)TypeBourse.BourseNationale, (int)TypeBourse.PrimeQualification, (int)TypeBourse.PrimeEntree, (int)TypeBourse.BourseMerite, (int)TypeBourse.PrimeInternat))
                    BoursesPayableDejaTraitees += (decimal)dr2[1];

            }

            // Aids are based on the net flat rate: with montant 200 and RemiseOrdre 20 the base is
            // 180. Any error in the aid calculation propagates out of CalculSolde.
            aidestotal = CalculAidesTotal(PMForfait.montant - PMForfait.RemiseOrdre);

            RemisePrincipePourcent = 0;



            // A missing row or a NULL column falls back to a 0% discount; PayerExcedant is
            // assigned first, so it can be set even when the discount read fails.
            try
            {
                ventil.PayerExcedant = ((int)dtIndiv.Rows[0]["PAYE_EXCEDANT"] == 1);
                RemisePrincipePourcent = (int)dtIndiv.Rows[0]["REMISE_PRINCIPE"];
            }
            catch
            {
                RemisePrincipePourcent = 0;
            }

            RemisePrincipe RP = new RemisePrincipe();

            // The principle discount applies only with a positive percentage and when that grant
            // type is not already treated.
            if (RemisePrincipePourcent > 0)
            {
                if (!IsBourseTreated(TypeBourse.RemisePrincipe))
                {
                    RP.Payer = ParamBourses.paramBourses.REMISEPRINCIPEPAYE;
                    RP.SommeBourse = BoursesPayableDejaTraitees;
                    RP.ConsommeTicket = this.PMTicket.ConsommeRemisePrincipe;
                    RP.MontantForfait = this.PMForfait.MontantRemisePrincipe;
                    // Under the quotient the discounted amounts are rescaled to the base price:
                    // 150 at 3.00 per meal with a base of 4.00 gives 150 / 3.00 × 4.00 = 200. The
                    // zero checks keep the division from failing.
                    if (QuotientFamilial.useQuotientFamilial && this.quotientFamilial!=null && quotientFamilial.individuHasQuotient)
                    {
                        if (this.PMForfait.MontantRemisePrincipe != 0 && quotientFamilial.montantRepasForfait != 0)
                            RP.MontantForfait = DMICurrency.RoundCentime(this.PMForfait.MontantRemisePrincipe
                                / quotientFamilial.montantRepasForfait * quotientFamilial.montantBaseForfait);

                        if (this.PMTicket.ConsommeRemisePrincipe != 0 && quotientFamilial.montantRepasTicket != 0)
                            RP.ConsommeTicket = DMICurrency.RoundCentime(this.PMTicket.ConsommeRemisePrincipe
                                / quotientFamilial.montantRepasTicket * quotientFamilial.montantBaseTicket);

                    }
                    RP.TauxRemise = RemisePrincipePourcent;

                    // The REMISEPRINCIPEPAYE setting decides which pool receives the discount.
                    if (RP.Payer)
                        BoursesNonTraiteAPayer += RP.getRemise();
                    else
                        BoursesNonTraiteADeduire += RP.getRemise();


                }
            }

            try
            {

                // The non-short-circuit & evaluates IsBourseTreated even when the switch is off;
                // the result is the same as with &&.
                if (ParamBourses.paramBourses.USE_QUOTIENT_BOURSE & !IsBourseTreated(TypeBourse.Quotient_Bourses1))
                {
                    QuotientBourse Qbourse;

                    Qbourse = null;
                    Qbourse = new QuotientBourse();

                    // Copied from the parameters so the quotient grant is computed before or after
                    // the split, as configured.
                    Qbourse.QuotientBeforeDeductionBourse = ParamBourses.paramBourses.QUOTIENT_BEFORE_VENTIL;
                    dt = this.getDataConnection().Select("select id,quotient1,quotient2,quotient3,quotient4 from BOURSE_INDIV where individu=" + this.FIndividu.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        // Payer starts false and is read again after CalculMontants, which decides
                        // the final pool.
                        Qbourse.Payer = false;
                        // The quotient grant's base includes the principle discount on top of the
                        // selected grant types.
                        if (RP != null)
                            Qbourse.SommeBourse = BoursesPayableDejaTraitees + RP.getRemise();
                        else
                            Qbourse.SommeBourse = BoursesPayableDejaTraitees;

                        Qbourse.ConsommeTicket = this.PMTicket.ConsommeRemisePrincipe;
                        Qbourse.MontantForfait = this.PMForfait.MontantRemisePrincipe;

                        // Each NULL quotient column leaves that quotient at the object's default.
                        if (dt.Rows[0]["Quotient1"] != System.DBNull.Value)
                            Qbourse.Quotient1 = (decimal)dt.Rows[0]["Quotient1"];
                        if (dt.Rows[0]["Quotient2"] != System.DBNull.Value)
                            Qbourse.Quotient2 = (decimal)dt.Rows[0]["Quotient2"];
                        if (dt.Rows[0]["Quotient3"] != System.DBNull.Value)
                            Qbourse.Quotient3 = (decimal)dt.Rows[0]["Quotient3"];
                        if (dt.Rows[0]["Quotient4"] != System.DBNull.Value)
                            Qbourse.Quotient4 = (decimal)dt.Rows[0]["Quotient4"];

                        Qbourse.CalculMontants();
                        if (Qbourse.Payer)
                            BoursesNonTraiteAPayer += Qbourse.getMontantTotal();
                        else
                            BoursesNonTraiteADeduire += Qbourse.getMontantTotal();
                    }
                }
            }
            catch (Exception)
            {
            }


            // Skipped when the individual has no reduction id: the cast of a NULL
            // REDUCTION_BOURSES_DEF throws and the catch below ignores the reduction.
            if (ParamBourses.paramBourses.USE_REDUCTION)
            {
                try
                {
                    ReductionBourses reduc;
                    reduc = new ReductionBourses();

                    reduc.ReductionID = (int)dtIndiv.Rows[0]["REDUCTION_BOURSES_DEF"];
                    // The reduction's definition id is checked directly against the treated list
                    // through the int overload.
                    if (!IsBourseTreated(reduc.ReductionID))
                    {
                        dt = this.getDataConnection().Select("select * from BOURSES_DEF where id=" + reduc.ReductionID.ToString());
                        if (dt.Rows.Count > 0)
                        {
                            reduc.ReductionPourcent = (decimal)dt.Rows[0]["REDUCTION"];
                            reduc.Designation = dt.Rows[0]["designation"].ToString();
                            // A NULL paye column keeps the object's default Payer value.
                            if (dt.Rows[0]["paye"] != System.DBNull.Value)
                                reduc.Payer = ((int)dt.Rows[0]["paye"] == 1);

                            // Same base as the quotient grant: the selected grant types plus the
                            // principle discount.
                            if (RP != null)
                                reduc.SommeBourse = BoursesPayableDejaTraitees + RP.getRemise();
                            else
                                reduc.SommeBourse = BoursesPayableDejaTraitees;

                            reduc.ConsommeTicket = this.PMTicket.ConsommeRemisePrincipe;
                            reduc.MontantForfait = this.PMForfait.MontantRemisePrincipe;

                            reduc.QuotientBeforeDeductionBourse = ParamBourses.paramBourses.QUOTIENT_BEFORE_VENTIL;

                            reduc.CalculMontant();

                            if (reduc.Payer)
                                BoursesNonTraiteAPayer += reduc.GetMontant();
                            else
                                BoursesNonTraiteADeduire += reduc.GetMontant();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The split is fed both current balances and whether each wallet is active.
            ventil.SoldeForfait = PMForfait.getSolde();
            ventil.Soldeticket = PMTicket.getSolde();

            ventil.ForfaitActif = PMForfait.IsActif();
            ventil.TicketActif = PMTicket.IsActif();

            // When neither wallet is active, the ticket wallet is forced active so the grants
            // still have a target; FraisActif is not set in this method.
            if (!ventil.ForfaitActif & !ventil.TicketActif & !ventil.FraisActif)
                ventil.TicketActif = true;

            ventil.BourseADeduire = BoursesNonTraiteADeduire;
            ventil.BourseAPayer = BoursesNonTraiteAPayer;


            try
            {
                // Both columns must be filled: type 1 caps the deduction, type 2 forces it, and
                // any other type or a missing row leaves the defaults.
                if (!dtIndiv.Rows[0].IsNull("DEDUCTION_TYPE")
                    && !dtIndiv.Rows[0].IsNull("DEDUCTION_MONTANT"))
                {
                    if ((int)dtIndiv.Rows[0]["DEDUCTION_TYPE"] == 1)
                    {
                        ventil.DeductionLimit = (decimal)dtIndiv.Rows[0]["DEDUCTION_MONTANT"];
                    }
                    else if ((int)dtIndiv.Rows[0]["DEDUCTION_TYPE"] == 2)
                    {
                        ventil.DeductionForced = (decimal)dtIndiv.Rows[0]["DEDUCTION_MONTANT"];
                    }
                }
            }
            catch
            {

            }

            // Direct and percentage aids form one total, while the ticket meal aid is passed
            // separately; aids are split before grants.
            ventil.PayerFrais = ParamBourses.paramBourses.FRAISPAYE;
            ventil.TotalAides = aidestotal.TotalAidesDirect + aidestotal.TotalAidesPourcent;
            ventil.TotalAidesTicketRepas = aidestotal.TotalAidesTicketRepas;
            ventil.ventilerAides();
            ventil.VentilerBourses();

            // The split results are stored on the wallets, where getSolde and getSoldeResto read
            // them after CalculSolde.
            PMForfait.BoursesCalcul = ventil.VentilOnForfait;
            PMForfait.AidesCalcul = ventil.AidesOnForfait;
            PMTicket.BoursesCalcul = ventil.VentilOnTicket;
            PMTicket.AidesCalcul = ventil.AidesOnTicket;

            this.ExcedentBoursePayable = ventil.ExcedentPayable;
        }


        /// <summary>
        /// Requires a prior CalculSolde, since both wallets are null before it.
        /// </summary>
        public decimal getSoldeResto()
        {
            return this.PMForfait.getSolde() + this.PMTicket.getSolde();
        }

        public decimal getSoldeAnterieurResto()
        {
            return this.PMForfait.Solde_Anterieur + this.PMTicket.Solde_Anterieur;
        }

        /// <summary>
        /// Called only when quotientFamilial exists; it loads the individual's quotient and copies
        /// the per-meal prices used for each wallet.
        /// </summary>
        protected void loadQuotientFamilialInfos()
        {


            quotientFamilial.loadIndividu(this.FIndividu);
            this.PMTicket.quotientFamilialMontant = quotientFamilial.montantRepasTicket;
            this.PMForfait.quotientFamilialMontant = quotientFamilial.montantRepasForfait;
        }

        /// <summary>
        /// The three aid parts are kept apart so CalculSolde can route ticket meal aid separately
        /// from direct and percentage aids.
        /// </summary>
        public class AidesTotal
        {
            public decimal TotalAidesDirect = 0;
            public decimal TotalAidesPourcent = 0;
            public decimal TotalAidesTicketRepas = 0;

        }

        /// <summary>
        /// Adds the three rounded parts of CalculAidesTotal into a single amount.
        /// </summary>
        private decimal CalculAides(decimal MontantNetForfait)
        {

            AidesTotal aidestot = CalculAidesTotal(MontantNetForfait);

            return aidestot.TotalAidesDirect + aidestot.TotalAidesPourcent + aidestot.TotalAidesTicketRepas;



        }

        /// <summary>
        /// Returns each aid part rounded to currency. An error is passed to the caller, so that
        /// no partial aid is taken for the whole.
        /// </summary>
        private AidesTotal CalculAidesTotal(decimal MontantNetForfait)
        {
            AidesTotal result = new AidesTotal();
            decimal TotalAidePourc;
            decimal AideRestante;
            // With the quotient aid on, aids linked to a quotient service are left out of every
            // query; the quotient aid is then added once from CalculAidesTicket.
            string cmdWhereAideweb = "";

            try
            {
                object aux;
                DataTable dt;

                if (QuotientFamilial.useQuotientFamilialAide)
                    cmdWhereAideweb = " and ai.PRESTATION_QUOTIENT_F is null ";


                // In percentage mode, fixed aids are summed first and each percentage aid then
                // takes a share of what is left of the net flat rate.
                if (ParamBourses.paramBourses.USE_AIDES_POURCENT)
                {
                    aux = getDataConnection().SelectValue
                        (
                        " select sum(MONTANT) as SumMontant from AIDE_INDIV  ai "
                        + " join AIDES a on ai.AIDE=a.id "
                        + " where "
                        + " (pourcent=0 or pourcent is null) "
                        + " and  trimestre = " + TrimestreInfo.trimestreInfo.trimestre.ToString()
                        + " and annee = " + TrimestreInfo.trimestreInfo.annee.ToString()
                        + cmdWhereAideweb
                        + " and individu = " + FIndividu.ToString()
                        );

                    // SUM with no rows is NULL, which SelectValue returns as null.
                    if (aux != null)
                        result.TotalAidesDirect = (decimal)aux;



                    // Percentage aids are applied in attribution order, then by id, which
                    // determines each one's share.
                    dt = getDataConnection().Select
                        (
                        " select a.pourcent, ai.id from AIDE_INDIV ai "
                        + " join AIDES a on ai.AIDE=a.id "
                        + " where "
                        + " pourcent<>0 and pourcent is not null and trimestre = "
                        + TrimestreInfo.trimestreInfo.trimestre.ToString()
                        + " and annee = "
                        + TrimestreInfo.trimestreInfo.annee.ToString()
                        + " and individu = " + FIndividu.ToString()
                        + cmdWhereAideweb
                        + " order by DATE_ATTRIBUTION, ai.id"
                        );


                    foreach (DataRow r in dt.Rows)
                    {
                        // Worked example: base 180 with 30 in fixed aids, then aids of 10% and
                        // 20%. This gives 10% of 150 = 15, then 20% of 135 = 27, so 42 in all.
                        // Once nothing remains, later aids add 0.
                        AideRestante = MontantNetForfait - result.TotalAidesDirect - result.TotalAidesPourcent;
                        if (AideRestante > 0)
                        {
                            TotalAidePourc = ((decimal)r[0] / 100) * AideRestante;
                            result.TotalAidesPourcent += TotalAidePourc;
                        }
                    }
                }
                else
                {
                    // Without percentage mode, every aid of the term is summed by its MONTANT,
                    // without joining AIDES.
                    aux = getDataConnection().SelectValue
                        (
                        " select sum(MONTANT) as SumMontant from AIDE_INDIV ai "
                        + " where "
                        + " trimestre = " + TrimestreInfo.trimestreInfo.trimestre.ToString()
                        + " and annee = " + TrimestreInfo.trimestreInfo.annee.ToString()
                        + cmdWhereAideweb
                        + " and individu = " + FIndividu.ToString()
                        );

                    if (aux != null)
                        result.TotalAidesDirect = (decimal)aux;
                }

                // Ticket meal aid is the per-meal amount times meals consumed on the wallet with
                // service 1 and sub-service 2: 1.50 × 40 meals = 60.
                if (ParamBourses.paramBourses.USE_AIDE_TICKET_REPAS) 
                {
                    aux = getDataConnection().SelectValue
                        (
                        " select  sum(a.MONTANT_TICKET_REPAS) as SumMontant  from AIDE_INDIV  ai "
                        + " join AIDES a on ai.AIDE=a.id "
                        + " where a.TICKET_REPAS = 1 and a.MONTANT_TICKET_REPAS > 0 " 
                        + " and  trimestre = " + TrimestreInfo.trimestreInfo.trimestre.ToString()
                        + " and annee = " + TrimestreInfo.trimestreInfo.annee.ToString()
                        + cmdWhereAideweb
                        + " and individu = " + FIndividu.ToString()
                        );

                    if (aux != null)
                    {
                        decimal sumMt = (decimal)aux;
                        int consom = getDataConnection().SelectInt
                            (
                            "select REPAS_CONSOMMES from PORTE_MONNAIE " +
                            " where TRIMESTRE=" + TrimestreInfo.trimestreInfo.trimestre.ToString() 
                            + " and ANNEE=" + TrimestreInfo.trimestreInfo.annee.ToString() 
                            + " and service=1 and sous_service=2 and individu=" + FIndividu.ToString()
                            );

                        result.TotalAidesTicketRepas = consom * sumMt; 

                      
                    }
                }

                decimal mtAidesQF = 0m;
                // The quotient aid is added to the ticket part only when the tariff is absent or
                // uses the quotient.
                if (QuotientFamilial.useQuotientFamilialAide && (this._tarif == null || this._tarif.useQuotientfamilial))
                    mtAidesQF = quotientFamilial.CalculAidesTicket();

                result.TotalAidesTicketRepas = result.TotalAidesTicketRepas + mtAidesQF;


            }
            catch
            {
                throw;
            }

            // Each part is rounded on its own before being returned.
            result.TotalAidesTicketRepas = OCS_Common.RoundCurrency(result.TotalAidesTicketRepas);
            result.TotalAidesDirect = OCS_Common.RoundCurrency(result.TotalAidesDirect);
            result.TotalAidesPourcent = OCS_Common.RoundCurrency(result.TotalAidesPourcent);

            return result;
        }

        /// <summary>
        /// Loads the cafeteria wallet of the current year for the individual set by CalculSolde;
        /// with no row the wallet stays new, with default values and no id.
        /// </summary>
        public void loadPorteMonnaieCafet()
        {

            this.PMCafet = new PorteMonnaieCafet();
            const int servicePreCaf = (int)Service.C_Cafeteria;



            // Only the first matching row is used if several exist.
            DataTable dt = getDataConnection().Select("select *  from PORTE_MONNAIE where individu = " + this.FIndividu + " and service = " + servicePreCaf.ToString() + " and annee = (select anneecourante from parametres_generaux) ");
            DataRow dr;
            if (dt.Rows.Count > 0)
            {

                dr = dt.Rows[0];
                this.PMCafet.IDPorteMonnaie = (int)dr["id"];

                if (dr["CONSOMME"] != System.DBNull.Value)
                    this.PMCafet.consomme = (decimal)dr["CONSOMME"];

                if (dr["Prepaiement"] != System.DBNull.Value)
                    this.PMCafet.Prepaiement = ((int)dr["Prepaiement"] == 1);

                if (dr["RESPECT_REGIME"] != System.DBNull.Value)
                    this.PMCafet.respect_regime = ((int)dr["RESPECT_REGIME"] == 1);

                if (dr["paye"] != System.DBNull.Value)
                    this.PMCafet.Payed = (decimal)dr["paye"];

                if (dr["Solde_Anterieur"] != System.DBNull.Value)
                    this.PMCafet.Solde_Anterieur = (decimal)dr["Solde_Anterieur"];

                if (!dr.IsNull("PRELEVEMENT"))
                    this.PMCafet.PrelevementAuto = ((int)dr["PRELEVEMENT"] == 1);


          

            }



        }


        public void loadPorteMonnaieFrais()
        {

            // Loads the fees wallet of the current year and prices it by individual, regime and
            // division.
            this.PMFrais = new PorteMonnaieFrais();


            // The join brings the individual's regime and division alongside the wallet columns.
            DataTable dt = getDataConnection().
                Select("select pm.*, i.regime, i.division "
                + " from PORTE_MONNAIE  pm join individu i on pm.individu = i.id "
                + "where individu = " + this.FIndividu
                + " and service = " + ((int)Service.C_Frais).ToString()
                + " and annee = (select anneecourante from parametres_generaux) ");

            DataRow dr;
            if (dt.Rows.Count > 0)
            {

                dr = dt.Rows[0];
                this.PMFrais.IDPorteMonnaie = (int)dr["id"];


                // montant starts at 0 and is replaced by the database function's result below.
                this.PMFrais.montant = 0m;
                if (dr["paye"] != System.DBNull.Value)
                    this.PMFrais.Payed = (decimal)dr["paye"];

                if (dr["Solde_Anterieur"] != System.DBNull.Value)
                    this.PMFrais.Solde_Anterieur = (decimal)dr["Solde_Anterieur"];

                if (!dr.IsNull("PRELEVEMENT"))
                    this.PMFrais.PrelevementAuto = ((int)dr["PRELEVEMENT"] == 1);

                int mydiv;
                int myregime;

                // A NULL division or regime is passed to MTFRAISINDIV as 0.
                if (!dr.IsNull("division"))
                {
                    mydiv = (int)dr["division"];
                }
                else
                    mydiv = 0;


                if (!dr.IsNull("regime"))
                {
                    myregime = (int)dr["regime"];
                }
                else
                    myregime = 0;


                string aSqlQuery = "select MT from MTFRAISINDIV("
                    + this.FIndividu + "," + myregime.ToString() + "," + mydiv.ToString() + ")";


                
                    this.PMFrais.montant = getDataConnection().SelectDecimal(aSqlQuery);


            }


        }
    }


    /// <summary>
    /// Photocopy wallet of the current year: reads its flags and closing balance, or inserts a new
    /// wallet row when the individual has none.
    /// </summary>
    public class PorteMonnaiePhotocopie
    {

        public long Id;
        public bool prepaiement = false;
        public bool respectRegime = false;
        public float solde;

        public long photocopieurIndivID;



        public void loadFromBase(int vIndividu, DataConnectionOCS dataConnection)
        {


            string SSERVID = ((int)Service.C_Photocopie).ToString();

            DataTable dt = dataConnection.Select(" select ID,PREPAIEMENT,RESPECT_REGIME,SOLDECLOTURER from PORTE_MONNAIE " +
                                        " where  annee=(select ANNEECOURANTE from PARAMETRES_GENERAUX) and individu="
                                        + vIndividu.ToString()
                                        + " and service=" + SSERVID);
            string aSql;
            // The new row gets only ID, INDIVIDU and SERVICE, and the object keeps its default
            // flags and a zero balance.
            if (dt.Rows.Count == 0)
            {

                this.Id = dataConnection.getID("PORTE_MONNAIE");

                aSql = "insert into PORTE_MONNAIE (ID,INDIVIDU,SERVICE) " +
                    " values (" + this.Id.ToString() + "," + vIndividu.ToString() + "," + SSERVID + ")";
                dataConnection.Exec(aSql);


            }
            else
            {

                if (dt.Rows[0]["PREPAIEMENT"] != System.DBNull.Value)
                    this.prepaiement = ((int)dt.Rows[0]["PREPAIEMENT"] == 1);

                if (dt.Rows[0]["RESPECT_REGIME"] != System.DBNull.Value)
                    this.respectRegime = ((int)dt.Rows[0]["RESPECT_REGIME"] == 1);

                // ID is unboxed as int and widened to long; SOLDECLOTURER is unboxed as float.
                this.Id = (int)dt.Rows[0]["ID"];
                if (dt.Rows[0]["SOLDECLOTURER"] != System.DBNull.Value)
                    this.solde = (float)dt.Rows[0]["SOLDECLOTURER"];

            }

        }

    }



    /// <summary>
    /// Grant and aid switches read from the first PARAM_BOURSES row; CalculSolde builds the static
    /// instance once and then reuses it.
    /// </summary>
    public class ParamBourses
    {
        /// <summary>
        /// Shared by all PorteMonnaiesIndiv instances; null until the first CalculSolde creates it.
        /// </summary>
        public static ParamBourses paramBourses;

        public bool FRAISPAYE;
        public bool REMISEPRINCIPEPAYE;
        public bool USE_QUOTIENT_BOURSE;
        public bool USE_AIDES_POURCENT;
        public bool QUOTIENT_BEFORE_VENTIL;
        public bool USE_REDUCTION;
        public bool USE_AIDE_TICKET_REPAS;

        public void LoadFromBase(DataConnectionOCS dataConnection)
        {
            DataTable dt;

            // An empty PARAM_BOURSES table makes Rows[0] throw.
            dt = dataConnection.Select("select * from PARAM_BOURSES");



            DataRow dr = dt.Rows[0];
            if (dr["FRAISPAYE"] != System.DBNull.Value)
                FRAISPAYE = ((int)dr["FRAISPAYE"] == 1);

            if (dr["REMISEPRINCIPEPAYE"] != System.DBNull.Value)
                REMISEPRINCIPEPAYE = ((int)dr["REMISEPRINCIPEPAYE"] == 1);

            if (dr["USE_QUOTIENT_BOURSE"] != System.DBNull.Value)
                USE_QUOTIENT_BOURSE = ((int)dr["USE_QUOTIENT_BOURSE"] == 1);

            if (dr["QUOTIENT_BEFORE_VENTIL"] != System.DBNull.Value)
                QUOTIENT_BEFORE_VENTIL = ((int)dr["QUOTIENT_BEFORE_VENTIL"] == 1);

            if (dr["USE_AIDES_POURCENT"] != System.DBNull.Value)
                USE_AIDES_POURCENT = ((int)dr["USE_AIDES_POURCENT"] == 1);

            if (dr["USE_REDUCTION"] != System.DBNull.Value)
                USE_REDUCTION = ((int)dr["USE_REDUCTION"] == 1);

            // If the table has no USE_AIDE_TICKET_REPAS column, the indexer throws and the catch
            // leaves the flag false.
            try
            {
                if (dr["USE_AIDE_TICKET_REPAS"] != System.DBNull.Value)
                    USE_AIDE_TICKET_REPAS = ((int)dr["USE_AIDE_TICKET_REPAS"] == 1);
            }
            catch
            {

            }

        }


        /// <summary>
        /// With DoLoadFrombase false, every switch stays false.
        /// </summary>
        public ParamBourses(DataConnectionOCS dataConnection, bool DoLoadFrombase)
        {
            if (DoLoadFrombase)
                LoadFromBase(dataConnection);
        }
    }


}
