/*
 * Splits bourse money and percentage reductions over an individual's forfait, ticket and frais
 * accounts. Ventilation caps the deductible bourse by the room left under a deduction limit and
 * uses it to clear negative forfait, ticket and frais balances in that order. What is left becomes
 * a credit or an amount payable. RemisePrincipe, QuotientBourse and ReductionBourses each take a
 * percentage of forfait plus ticket consumption, optionally after subtracting the bourse.
 * QuotientBourse chains four percentages, each applied to what the previous one left.
 */
using System;
using System.Windows.Forms;
using DMI;
using static MIVENIX.OCSCommon;

namespace MIVENIX
{
    class Ventilation
    {
        /// <summary>
        /// Working remainder of the deductible bourse during VentilerBourses; set to 0 before it
        /// finishes.
        /// </summary>
        decimal ResteBourseDeduit;

        public decimal BourseADeduire;
        public decimal BourseAPayer;
        public decimal TotalAides;//attention il doit pouvoir etre negatif
        public decimal TotalAidesTicketRepas;
        public decimal DejaPayer;
        public decimal DejaDeduit;
        /// <summary>
        /// Ceilings on the total deducted, compared against DejaDeduit. DeductionLimit takes
        /// precedence while it still leaves room.
        /// </summary>
        public decimal DeductionLimit;
        public decimal DeductionForced;
        /// <summary>
        /// PayerExcedant turns leftover bourse into ExcedentPayable instead of crediting it.
        /// PayerFrais keeps the frais balance out of the deduction.
        /// </summary>
        public bool PayerExcedant;
        public bool PayerFrais;
        public decimal SoldeForfait;
        public decimal Soldeticket;
        public decimal SoldeFrais;
        public bool ForfaitActif;
        public bool TicketActif;
        public bool FraisActif;

        //resultats
        public decimal VentilOnForfait;
        public decimal VentilOnTicket;
        public decimal VentilOnFrais;
        /// <summary>
        /// Added to BourseAPayer by ResteAPayer, and so counted in TotalPayer.
        /// </summary>
        public decimal ExcedentPayable;
        public decimal ExcedentAides;
        public decimal AidesOnForfait;
        public decimal AidesOnTicket;

        private decimal getResteAPayer()
        {
            return BourseAPayer + ExcedentPayable;
        }

        private decimal getTotalPayer()
        {
            return getResteAPayer() + DejaPayer;
        }

        /// <summary>
        /// Stored balance plus what was placed on it. Example: SoldeForfait -20 with
        /// VentilOnForfait 20 and no aides gives 0.
        /// </summary>
        public decimal getNewSoldeForfait()
        {
            return SoldeForfait + VentilOnForfait + AidesOnForfait;
        }

        public decimal getnewSoldeTicket()
        {
            return Soldeticket + VentilOnTicket + AidesOnTicket;
        }
        public decimal getnewSoldeFrais()
        {
            return SoldeFrais + VentilOnFrais;
        }

        public decimal GetTotalBourse()
        {
            return BourseADeduire + BourseAPayer;
        }

        public decimal TotalDeduit()
        {
            return VentilOnForfait + VentilOnTicket + VentilOnFrais;
        }


        public decimal ResteAPayer
        {
            get { return getResteAPayer(); }
        }

        public decimal TotalPayer
        {
            get { return getTotalPayer(); }
        }

        /// <summary>
        /// Takes from ResteBourseDeduit only to cover a negative balance, and at most its absolute
        /// value. Example: remainder 50, balance -20 → returns 20, remainder 30; balance -80 →
        /// returns 50, remainder 0. A zero or positive balance takes nothing.
        /// </summary>
        private decimal GetVentilation(decimal SoldeIn)
        {
            decimal toDeduit = 0;
            decimal toSold = 0;

            //si le solde est negatif
            if (SoldeIn < 0)
            {
                //si la somme due est plus grande que ResteBourseDeduit
                if (Math.Abs(SoldeIn) > ResteBourseDeduit)
                    toDeduit = ResteBourseDeduit;
                else
                    toDeduit = Math.Abs(SoldeIn);

                toSold = toDeduit;
                ResteBourseDeduit -= toDeduit;
                return toSold;
            }
            else
                return 0;
        }

        public void VentilerBourses()
        {
            decimal OldResteBourseDeduit = 0;
            decimal Montant = 0;

            // Step 1: cap the deductible part at the room left under DeductionLimit, else under
            // DeductionForced; the excess goes to OldResteBourseDeduit. Example: BourseADeduire
            // 100, DeductionLimit 80, DejaDeduit 30 → room 50, ResteBourseDeduit 50,
            // OldResteBourseDeduit 50. With no room under either limit, the whole amount is
            // deductible.
            if ((DeductionLimit - DejaDeduit) > 0)
            {
                if (BourseADeduire > Math.Abs(DeductionLimit - DejaDeduit))
                {
                    OldResteBourseDeduit = BourseADeduire - (DeductionLimit - DejaDeduit);
                    ResteBourseDeduit = (DeductionLimit - DejaDeduit);
                }
                else
                    ResteBourseDeduit = BourseADeduire;
            }
            else if ((DeductionForced - DejaDeduit) > 0)
            {
                if (BourseADeduire > Math.Abs(DeductionForced - DejaDeduit))
                {
                    OldResteBourseDeduit = BourseADeduire - (DeductionForced - DejaDeduit);
                    ResteBourseDeduit = (DeductionForced - DejaDeduit);
                }
                else
                    ResteBourseDeduit = BourseADeduire;
            }
            else
                ResteBourseDeduit = BourseADeduire;


            // With no account active, the ticket account is used by default.
            if (!TicketActif && !ForfaitActif && !FraisActif)
                TicketActif = true;

            // Step 2: clear debts in the order forfait, ticket, frais; each step sees only what
            // earlier steps left.
            if (ResteBourseDeduit > 0 && ForfaitActif)
                VentilOnForfait = GetVentilation(SoldeForfait);

            if (ResteBourseDeduit > 0 && TicketActif)
                VentilOnTicket = GetVentilation(Soldeticket);

            if (ResteBourseDeduit > 0 && FraisActif && !PayerFrais)
                VentilOnFrais = GetVentilation(SoldeFrais);

            // Step 3: without PayerExcedant, the leftover and the part above the cap are both
            // credited below.
            if (!PayerExcedant)
                Montant = ResteBourseDeduit + OldResteBourseDeduit;
            else   //on recupere l'excedent
            {
                // With PayerExcedant, only the room still open under DeductionForced after what
                // was just placed is credited, and the rest becomes payable. Example:
                // DeductionForced 60, DejaDeduit 0, TotalDeduit 20, leftover 50 → Montant 40,
                // ExcedentPayable 10 plus OldResteBourseDeduit.
                if ((DeductionForced - DejaDeduit) - TotalDeduit() > 0 && PayerExcedant && ResteBourseDeduit > 0)
                {
                    if (ResteBourseDeduit > (DeductionForced - DejaDeduit) - TotalDeduit())
                    {
                        Montant = (DeductionForced - DejaDeduit) - TotalDeduit();
                        ExcedentPayable = ResteBourseDeduit - Montant;
                    }
                    else
                        Montant = ResteBourseDeduit;
                }
                else
                {
                    ExcedentPayable = ResteBourseDeduit;
                }
                ExcedentPayable += OldResteBourseDeduit;
                
            }

            ResteBourseDeduit = 0;
            
            // Step 4: credit Montant to the ticket account, else to the forfait. Because the
            // ticket is switched on when nothing is active, the payable branch is reached only
            // when frais alone is active.
            if (Montant > 0)
            {
                if (TicketActif)
                {
                    VentilOnTicket += Montant;
                    Montant = 0;
                }
                else if (ForfaitActif)// si pas de ticket mais que le forfait est actif
                {
                    VentilOnForfait += Montant;
                    Montant = 0;
                }
                else
                    ExcedentPayable += Montant;
            }
        }


        // do not use : obslete 12/11/2010
        public void ventilerAides()
        {
            // Gives TotalAides to the forfait first: up to the forfait debt when the ticket
            // account is active, otherwise in full. The rest, plus TotalAidesTicketRepas, goes to
            // the ticket account. The aides are also added directly to SoldeForfait and
            // Soldeticket.
            decimal Montant = 0;
            ExcedentAides = TotalAides;

            if (ExcedentAides > 0 && ForfaitActif)
            {
                if (TicketActif)
                {
                    if (SoldeForfait < 0)// on a une aide , et d'anciennes dettes. On montre que le solde forfait est actif car c'est ici qu'on porte principalement le suivi financier.
                        if (Math.Abs(SoldeForfait) > TotalAides)
                            Montant = ExcedentAides;
                        else
                            Montant = Math.Abs(SoldeForfait);
                }
                else
                    Montant = ExcedentAides;

                
                AidesOnForfait = Montant;
                ExcedentAides -= Montant;

                SoldeForfait += AidesOnForfait;
            }
            if ((ExcedentAides > 0 || TotalAidesTicketRepas > 0) && TicketActif)
            {
                AidesOnTicket = ExcedentAides + TotalAidesTicketRepas;
                ExcedentAides = 0;
                Soldeticket += AidesOnTicket;

            }
        }
    }

    class RemisePrincipe
    {
        decimal FSommeBourse;
        decimal FConsommeTicket;
        decimal FMontantForfait;
        int FTauxRemise;
        decimal FSommeRestantDue;
        bool FPayer;


        public decimal SommeBourse { set { FSommeBourse = value; } }
        public decimal ConsommeTicket { get { return FConsommeTicket; } set { FConsommeTicket = value; } }
        public decimal MontantForfait { get { return FMontantForfait; } set { FMontantForfait = value; } }
        public int TauxRemise { get { return FTauxRemise; } set { FTauxRemise = value; } }

        public bool Payer { get { return FPayer; } set { FPayer = value; } }

     

        /// <summary>
        /// Takes TauxRemise percent of what is due after the bourse, with no rounding applied, and
        /// stores the due amount in FSommeRestantDue. Example: forfait 120, ticket 30, bourse 50 →
        /// 100 due, rate 15 → 15. A zero or negative due gives 0.
        /// </summary>
        public decimal getRemise()
        {
            FSommeRestantDue = FMontantForfait + FConsommeTicket - FSommeBourse;

            if (FSommeRestantDue > 0)
            {
                return (((decimal)FTauxRemise / 100) * FSommeRestantDue);
            }

            else
                return 0;

        }

    }

    class QuotientBourseBase
    {
        protected decimal FSommeBourse;
        protected decimal FConsommeTicket;
        protected decimal FMontantForfait;
        protected decimal FSommeRestantDue;
        protected bool FPayer;
        /// <summary>
        /// When true, percentages are applied to forfait plus ticket without subtracting the bourse
        /// first.
        /// </summary>
        protected bool FQuotientBeforeDeductionBourse;


        /// <summary>
        /// After a calculation, holds what is still due once every reduction has been taken off.
        /// </summary>
        public decimal SommeRestantDue { get { return FSommeRestantDue; } }
        public bool Payer { get { return FPayer; } set { FPayer = value; } }
        public bool QuotientBeforeDeductionBourse { set { FQuotientBeforeDeductionBourse = value; } }
        public decimal SommeBourse { set { FSommeBourse = value; } }
        public decimal ConsommeTicket { get { return FConsommeTicket; } set { FConsommeTicket = value; } }
        public decimal MontantForfait { get { return FMontantForfait; } set { FMontantForfait = value; } }
    }

    class QuotientBourse : QuotientBourseBase
    {
        /// <summary>
        /// Percentages, applied in order 1 to 4 by CalculMontants.
        /// </summary>
        protected decimal FQuotient1;
        protected decimal FQuotient2;
        protected decimal FQuotient3;
        protected decimal FQuotient4;

        protected decimal fMt1;
        protected decimal fMt2;
        protected decimal fMt3;
        protected decimal fMt4;


        public decimal Quotient1 { get { return FQuotient1; } set { FQuotient1 = value; } }
        public decimal Quotient2 { get { return FQuotient2; } set { FQuotient2 = value; } }
        public decimal Quotient3 { get { return FQuotient3; } set { FQuotient3 = value; } }
        public decimal Quotient4 { get { return FQuotient4; } set { FQuotient4 = value; } }

        public decimal getMontantTotal()
        {
            return fMt1 + fMt2 + fMt3 + fMt4;
        }

        /// <summary>
        /// Each amount is rounded with OCS_Common.RoundCurrency and taken off before the next
        /// percentage is applied. Example: 100 due, Quotient1 10 → 10, 90 left; Quotient2 50 → 45,
        /// 45 left. A zero quotient, or nothing left due, leaves its amount at 0. Amounts are reset
        /// first, so repeated calls do not add up.
        /// </summary>
        public void CalculMontants()
        {
            FSommeRestantDue = FMontantForfait + FConsommeTicket;
            if (!FQuotientBeforeDeductionBourse)
                FSommeRestantDue -= FSommeBourse;

            fMt1 = 0;
            fMt2 = 0;
            fMt3 = 0;
            fMt4 = 0;

            //si somme due > 0 et Quotient > 0
            if ((FSommeRestantDue > 0) && (FQuotient1 > 0))
            {
                fMt1 = OCS_Common.RoundCurrency(((FQuotient1 / 100) * FSommeRestantDue));
                FSommeRestantDue -= fMt1;
            }
            //si somme due > 0 et Quotient > 0
            if ((FSommeRestantDue > 0) && (FQuotient2 > 0))
            {
                fMt2 = OCS_Common.RoundCurrency(((FQuotient2 / 100) *  FSommeRestantDue));
                FSommeRestantDue -= fMt2;
            }
            //si somme due > 0 et Quotient > 0
            if ((FSommeRestantDue > 0) && (FQuotient3 > 0))
            {
                fMt3 = OCS_Common.RoundCurrency(((FQuotient3 / 100) * FSommeRestantDue));
                FSommeRestantDue -= fMt3;
            }
            //si somme due > 0 et Quotient > 0
            if ((FSommeRestantDue > 0) && (FQuotient4 > 0))
            {
                fMt4 = OCS_Common.RoundCurrency(((FQuotient4 / 100) * FSommeRestantDue));
                FSommeRestantDue -= fMt4;
            }
        }

       

    }

    class ReductionBourses : QuotientBourseBase
    {
        int FReductionID;
        decimal FReductionPourcent;
        decimal FReductionMontant;
        string FDesignation;


        public int ReductionID { get { return FReductionID; } set { FReductionID = value; } }
        public decimal ReductionPourcent { get { return FReductionPourcent; } set { FReductionPourcent = value; } }
        public string Designation { get { return FDesignation; } set { FDesignation = value; } }


        /// <summary>
        /// Amount from the last CalculMontant; 0 before any call.
        /// </summary>
        public decimal GetMontant()
        {
            return FReductionMontant;
        }

        /// <summary>
        /// Same base as QuotientBourse, with a single percentage. Example: forfait 80, ticket 20,
        /// bourse 40 subtracted first → 60 due; at 25 percent the reduction is 15, leaving 45.
        /// </summary>
        public void CalculMontant()
        {
            FSommeRestantDue = FMontantForfait + FConsommeTicket;
            if (!FQuotientBeforeDeductionBourse)
                FSommeRestantDue -= FSommeBourse;

            FReductionMontant = 0;

            //si somme due > 0 et pourcentage de reduction > 0
            if ((FSommeRestantDue > 0) && (FReductionPourcent > 0))
            {
                FReductionMontant = OCS_Common.RoundCurrency((FReductionPourcent / 100) * FSommeRestantDue);
                FSommeRestantDue -= FReductionMontant;
            }
        }

    }
}
