/*
 * Models a person's purse balances for meals, cafeteria and expenses. PorteMonnaie computes a
 * balance from payments, grants, discounts and an optional previous balance, minus consumption and
 * montant. Subclasses change how montant is read or stored and when a purse counts as active.
 * PorteMonnaieResto adds aids to the balance and decides prepayment from the regime or the purse's
 * own flag. PorteMonnaieForfait turns the balance into an end-of-rights date, and
 * PorteMonnaieTicket turns it into a meal count.
 */
using System;

namespace MIVENIX
{
	public abstract class PorteMonnaieBase
	{
		protected PorteMonnaieBase()
		{}
	}
	
	public abstract class PorteMonnaie : PorteMonnaieBase
	{
		protected bool FPrepaiement;
		protected decimal Fmontant;
		protected decimal FConsomme;
		protected bool FPrelevementAuto;
		protected decimal fDecouvertAutorise;
			
		protected bool frespect_regime;
		protected bool FPrepaiementRegime;
		public int IDPorteMonnaie;
		public int Individu;
		public int Service;
		public int Annee;
		public decimal Solde_Anterieur;
		public decimal RemiseOrdre;
		public decimal Payed;
		public decimal BoursesTraited;
		public decimal BoursesCalcul;
		public decimal MontantCloture;
		public bool IsCurrentPorteMonnaie;
		public bool AvecSoldeAnterieur;
		
		protected virtual decimal getmontant()
		{
			return Fmontant;
		}

		protected virtual void SetMontant(decimal value)
		{
			Fmontant = value;
		}

		public abstract bool IsActif();
		
		protected decimal getconsomme()
		{
			return FConsomme;
		}
		
		
		public bool Prepaiement
		{
			get
			{
				return FPrepaiement;
			}
			set
			{
				FPrepaiement = value;
			}
		}

		public decimal consomme
		{
			get
			{
				return getconsomme();
			}
			set
			{
				FConsomme = value;
			}
		}

		public decimal montant
		{
			get
			{
				return getmontant();
			}
			set
			{
				SetMontant(value);
			}
		}
		
		public bool PrelevementAuto
		{
			get
			{
				return FPrelevementAuto;
			}
			set
			{
				FPrelevementAuto = value;
			}
		}
		
		
		public decimal DecouvertAutorise
		{
			get
			{
				return fDecouvertAutorise;
			}
			set
			{
				fDecouvertAutorise = value;
			}
		}
		
		public bool PrepaiementRegime  
		{
			get
			{
				return FPrepaiementRegime;
			}
			set
			{
				FPrepaiementRegime = value;
			}
		}
		
		public bool respect_regime
		{
			get
			{
				return frespect_regime;
			}
			set
			{
				frespect_regime = value;
			}
		}
		
		
		public bool IsPrepaiement()
		{
			// With respect_regime set, the regime's flag decides and the purse's own Prepaiement
			// is ignored.
			if (frespect_regime)
				return FPrepaiementRegime;
			else 
				return FPrepaiement;
		}
		
		public decimal getSolde()
		{
			// montant comes through the overridable getmontant, and the previous balance counts
			// only when AvecSoldeAnterieur is set. Example: Payed 50 plus grants 10 minus consumed
			// 45 with montant 0 gives 15.
			decimal SoldeInter = Payed + GetAllBourses() + RemiseOrdre - consomme - montant;
			if  (AvecSoldeAnterieur)
				SoldeInter+=Solde_Anterieur;
			return SoldeInter;
		}
		
		
		public decimal GetAllBourses()
		{
			return BoursesTraited + BoursesCalcul;
		}
		
		
		
		public PorteMonnaie()
		{
			IsCurrentPorteMonnaie = true;
			AvecSoldeAnterieur = true;
			FPrepaiement = true;
		}
	}
	
	
	public abstract class PorteMonnaieResto : PorteMonnaie
	{
		public int trimestre;
		public int repasConsomme;
		
		public decimal Aides;
		public decimal AidesCalcul; 

		public bool TarifMultiple;
		public bool TarifExist;
		
		public decimal quotientFamilialMontant; // montant du repas déterminé par les présence de tarif quotient-familial {nombre de tars quotiène-fam, montant des repas}
		
		
		
		/// <summary>
		/// Adds both aid fields to the base formula. It hides PorteMonnaie.getSolde instead of
		/// overriding it, so a call through a PorteMonnaie reference uses the formula without aids.
		/// </summary>
		public decimal getSolde()
		{
			decimal SoldeInter = Payed + BoursesTraited + Aides + BoursesCalcul + AidesCalcul + RemiseOrdre - consomme - montant;
			if (AvecSoldeAnterieur)
				SoldeInter+=Solde_Anterieur;
			return SoldeInter;
		}
		
		public  decimal getCreance()
		{
			// Example: with AvecSoldeAnterieur set, a balance of 30 and Solde_Anterieur 20 give
			// 10, the part earned in this period.
			return getSolde() - Solde_Anterieur;
		}
		
		public bool IsPrepaiement(bool VPrepaiementRegime)
		{
			// The regime flag stays stored on the purse, so later IsPrepaiement() calls see it.
			FPrepaiementRegime = VPrepaiementRegime;
			return IsPrepaiement();
		}
		
		public bool IsPrepaiement(Tarif.PaiementType VPrepaiementRegime)
		{
			// An explicit postpayment or prepayment tariff wins; any other type counts as prepaid
			// unless automatic debit is on.
			if (frespect_regime)
			{
				if (VPrepaiementRegime == Tarif.PaiementType.postpaiement)
					return false;
				else if (VPrepaiementRegime == Tarif.PaiementType.prepaiement)
					return true;
				else if (FPrelevementAuto)
					return false;
				else return true;
			}
			else
				return FPrepaiement;
		}
		
		public decimal getAllAides()
		{
			return Aides + AidesCalcul;
		}
		
		public PorteMonnaieResto()
		{
			frespect_regime = true;
			FPrepaiementRegime = true;
		}

	}
	
	
	
	public class PorteMonnaieForfait : PorteMonnaieResto
	{
		protected decimal FMontantRemisePrincipe;
		public decimal RemiseOrdreMvt;
		public decimal NJoursRemiseOrdreMvt;
		
		protected override decimal getmontant()
		{
			// A closed purse reports its closing amount, which also changes getSolde.
			if (IsCurrentPorteMonnaie)
				return Fmontant;
			else
				return MontantCloture;
		}
		

		
		protected decimal GetMontantRemisePrincipe()
		{
			// Discounts already granted reduce the principle discount, floored at 0: 50 minus 70
			// gives 0.
			decimal tmp = FMontantRemisePrincipe - RemiseOrdre;
			if (tmp < 0) tmp = 0;
			return tmp;
		}
		
		public decimal MontantRemisePrincipe
		{
			get 
			{
				return GetMontantRemisePrincipe();
			}
			set
			{
				FMontantRemisePrincipe = value;
			}
		}
		
		public DateTime GetFinDroits(TrimestreInfo vTrimestreInfo)
		{
			int NJours = 0;
			// Reads the shared TrimestreInfo.trimestreInfo, which must be loaded first. A purse
			// that is not current or not prepaid gets the period start.
			DateTime OutFinDroits = TrimestreInfo.trimestreInfo.Debut;
			
			
			if (IsCurrentPorteMonnaie)
			{
				if (IsPrepaiement())
				{
					if (Fmontant != 0)
					{
						NJours = TrimestreInfo.trimestreInfo.Fin.Subtract(TrimestreInfo.trimestreInfo.Debut).Days;
						
						// getSolde already subtracted Fmontant, so adding it back gives the
						// balance before the fixed charge. Its ratio to Fmontant is the covered
						// share of the period. Example: Fmontant 100, balance -40, no overdraft,
						// 91 days: 0.6 × 91 = 54.6 days after the start, then clamped to the
						// period.
						OutFinDroits = TrimestreInfo.trimestreInfo.Debut.AddDays((double) ((Fmontant + getSolde() + DecouvertAutorise) /Fmontant) * NJours);
						if (OutFinDroits > TrimestreInfo.trimestreInfo.Fin)
							OutFinDroits = TrimestreInfo.trimestreInfo.Fin;
						if (OutFinDroits < TrimestreInfo.trimestreInfo.Debut)
							OutFinDroits = TrimestreInfo.trimestreInfo.Debut;
					}
					else
					{
						OutFinDroits = TrimestreInfo.trimestreInfo.Fin;
					}
					
				}
			}
			
			return OutFinDroits;
		}
		
		
		public override  bool IsActif()
		{
			return montant != 0 || getSolde() != 0;
		}
		
		public bool IsReconstate()
		{
			return false;
		}
		
		public PorteMonnaieForfait()
		{}
	}
	
	
	
	public class PorteMonnaieTicket : PorteMonnaieResto
	{
		public decimal ConsommeRemisePrincipe;
		
		public decimal montantUnitaire;
		
		protected override void SetMontant(decimal value)
		{
			// The value set through montant goes to montantUnitaire, so the montant getter and
			// getSolde keep reading Fmontant.
			montantUnitaire = value;
		}
		 
		// Renvoi le nombre de repas au tarif de base tenant compte de quotiens-familial 
		public int GetCreditRepas()
		{
			decimal dividende;
			decimal montantRepas;
			int ticketsPrix;

			// -1 tells callers that no single meal count exists when several tariffs apply.
			if (TarifMultiple) return -1;

			ticketsPrix = 0;
			if (IsCurrentPorteMonnaie)
			{ 
				dividende = getSolde() + DecouvertAutorise;
				
				montantRepas = montantUnitaire;
				
				if (quotientFamilialMontant > 0 && quotientFamilialMontant < montantUnitaire)
					montantRepas = quotientFamilialMontant;

				if (montantRepas != 0  & dividende > 0)
				{
					// Truncates: a balance of 10 plus an overdraft of 2 at 2.80 per meal gives 4.
					// A non-positive balance or a zero price leaves 0.
					ticketsPrix = (int)(dividende / montantRepas);
				}

			}

			return ticketsPrix;
		}
		
		public override  bool IsActif()
		{
			return (montantUnitaire != 0 || getSolde() != 0);
		}
		
		public PorteMonnaieTicket()
		{}
		
	}
	
	public class PorteMonnaieCafet : PorteMonnaie
	{
		public PorteMonnaieCafet()
		{
			Service = (int)MIVENIX.Service.C_Cafeteria;
		}
		
		public override  bool IsActif()
		{
			return true;
		}
	}
	
	public class PorteMonnaieFrais : PorteMonnaie
	{
		public PorteMonnaieFrais()
		{
			Service = (int)MIVENIX.Service.C_Frais;
		}
		
		public override  bool IsActif()
		{
			return true;
		}
	}
	
}
