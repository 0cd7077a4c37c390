/*
 * PhotocopiePassage works out, for one individual and one service, how many copies are free, how
 * many the photocopy purse can pay for, and whether prepayment applies. CheckAccesModule answers
 * the client access interface directly against the database. Each access call builds a new
 * CheckAcces on the module's connection, checks a badge or an individual, may record a passage,
 * and copies the outcome into a result object through SetResultFromAccesObj. The three bypass
 * flags live on the module, are toggled by technical badges, and are handed to every later
 * checkAcces call. Reservation calls read, save and delete PASSAGE rows that carry a meal date,
 * and passage counts come from a PassageCompteur built on first use.
 */
using DMI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace MIVENIX {
	/// <summary>
	/// Public fields filled by loadFrombase, except NombreConso, which the caller sets to the
	/// number of copies requested.
	/// </summary>
	public class PhotocopiePassage {
		public int NombreConso;
		public int GratuitRestant;
		public Double MontantUnitaire;
		public int PayantRestant;
		public bool Prepaiement;
		public long photocopieurIndivID;
		public PorteMonnaiePhotocopie PM;

		/// <summary>
		/// Only the paid part is charged, so with 2 paid copies at 0.10 the amount is 0.20.
		/// </summary>
		public Double getMontantConso() {
			return GetPayantConso() * MontantUnitaire;
		}
		/// <summary>
		/// Free copies used are min(NombreConso, GratuitRestant), or 0 when none remain. For
		/// example, 3 free left and 5 requested gives 3.
		/// </summary>
		public int GetGratuitConso()
		{
			if (GratuitRestant> 0) {
				if (GratuitRestant > NombreConso)
					return NombreConso;
				else
					return GratuitRestant;
			}
			else
				return 0;
		}

		/// <summary>
		/// With 5 requested and 3 free, this gives 2.
		/// </summary>
		public int GetPayantConso() {
			return NombreConso - GetGratuitConso();
		}

		/// <summary>
		/// Capacity is free plus payable copies. With withConso the current request is subtracted,
		/// so 3 free + 4 payable - 5 requested gives 2, and the result can be negative.
		/// </summary>
		public int getNombreRestant(bool withConso) {
			int MaxPossible=0;
			MaxPossible=(GratuitRestant+PayantRestant);
			if (withConso)
				MaxPossible-=NombreConso;
			return MaxPossible;
		}


		/// <summary>
		/// The purse must be loaded first because PayantRestant and Prepaiement read its solde,
		/// respectRegime and prepaiement. The PHOTOCOPIEUR_INDIV row is also ensured here, so
		/// loading can write to the database.
		/// </summary>
		public void loadFrombase(int vIndividu, int vPrestation,DataConnectionOCS dataConnection) 
		{
			//Chargement porte monnaie
			PM=new PorteMonnaiePhotocopie();
			PM.loadFromBase(vIndividu, dataConnection);

			loadPhotocopieurIndivID(vIndividu,vPrestation,dataConnection);

			//infos tarifs
			DataTable leRT=dataConnection.Select(" SELECT  t.ID from TARIF t  join INDIVIDU i on t.REGIME = i.REGIME  where i.id  = "+ vIndividu+" and prestation ="+vPrestation);
			// If no tariff exists for the individual's regime and this service, the passage is
			// refused with Tarif_Indisponible.
			if (leRT.Rows.Count == 0)
				throw new AccesException(codeAcces.Tarif_Indisponible);
			// Only the first matching tariff is used when several rows come back.
			int leTarifID=(int)leRT.Rows[0]["ID"];

			//chargement de la vision de l'individu
			leRT = dataConnection.Select(" select GRATUITRESTANT, TARIFUNITAIRE, PREPAIEMENT from  R_PHOTOCOPIEUR_INDIV("+vIndividu+","+leTarifID+")");
			
			if (leRT.Rows.Count == 0)
				throw new AccesException(codeAcces.Tarif_Indisponible);
			// A null column leaves the field unchanged, which is 0 on a new object.
			if (leRT.Rows[0]["GRATUITRESTANT"]!= System.DBNull.Value)
				GratuitRestant=(int)leRT.Rows[0]["GRATUITRESTANT"];
			// The unit price then gives PayantRestant as floor(solde / price), so a balance of
			// 1.05 at 0.10 gives 10. A zero price or a balance of 0 or less gives 0.
			if (leRT.Rows[0]["TARIFUNITAIRE"]!= System.DBNull.Value)
				MontantUnitaire=decimal.ToDouble((decimal)leRT.Rows[0]["TARIFUNITAIRE"]);
			//Calcul restant payant
			if ((MontantUnitaire!=0) && (PM.solde>0))
				PayantRestant=(int)Math.Floor(PM.solde/MontantUnitaire);
			else
				PayantRestant=0;

			//Calcul Prépaiment avec chargement Regle de la table photocopieur_indiv
			bool pvA=true;
			// A null PREPAIEMENT means prepayment, and otherwise only the value 1 means
			// prepayment.
			if (leRT.Rows[0]["PREPAIEMENT"]!= System.DBNull.Value)
				pvA=(((int)leRT.Rows[0]["PREPAIEMENT"])==1);
			else
				pvA=true;
			// When the purse follows the regime, the procedure's rule applies. Otherwise the
			// purse's own prepaiement flag decides.
			Prepaiement=((PM.respectRegime && pvA) || (!PM.respectRegime && PM.prepaiement));
		}

		/// <summary>
		/// Reuses the existing row's id. If there is none, it takes a new id from getID and inserts
		/// the row, so a second call finds it.
		/// </summary>
		private void loadPhotocopieurIndivID(int vIndividu, int vPrestation, DataConnectionOCS dataConnection) 
		{
			// chargement de la vision de l'individu
			object idFromSelect=dataConnection.SelectValue("select id from PHOTOCOPIEUR_INDIV where INDIVIDU="+vIndividu+" and prestation="+vPrestation);
			if (idFromSelect!= null)
				photocopieurIndivID=(int)idFromSelect;
			else 
			{
				photocopieurIndivID=dataConnection.getID("PHOTOCOPIEUR_INDIV");
				string sql="insert into PHOTOCOPIEUR_INDIV (id,individu,prestation) values ("+photocopieurIndivID+","+vIndividu+","+vPrestation+")";
				dataConnection.Exec(sql);
			}
		}




	}

	/// <summary>
	/// Description résumée de CheckAccesModule.
	/// </summary>
	public class CheckAccesModule : DataConnectedOCSAndPhoto, ClientAccesInterface
	{
		/// <summary>
		/// Created by initPassageCompteur, which getCountPassage calls the first time it runs.
		/// </summary>
		private PassageCompteur _passageCompteur;
		/// <summary>
		/// The bypass flags start false, flip when a technical badge is read, and are copied into
		/// each CheckAcces built by checkAcces.
		/// </summary>
		private bool _NotCheckDroit;
		private bool _NotCheckAcces;
		private bool _NotCheckResaObligatoire;

		/// <summary>
		/// Both constructors load GeneralParams. A failure there is only logged, so the module is
		/// still built.
		/// </summary>
		public CheckAccesModule(DataConnectionOCSAndPhoto v_dataConnection):base(v_dataConnection)
		{
			initGeneralParams();
		}

		public CheckAccesModule(DataConnectionOCS v_dataConnection):base(v_dataConnection)
		{
			initGeneralParams();
		}

		private void initGeneralParams() {
			try {
				GeneralParams.loadGeneralParams(getDataConnection());
			} catch (Exception ex) {
				DMIConsole.WriteLine("Erreur au chargement de 'GeneralsParams' : "+ex.Message);
			}
		}



#region implémentation de ClientAccesInterface
		
		/// <summary>
		/// Uses the current time as the passage time.
		/// </summary>
		public CheckAccesInfos checkAcces(SendCheckAccesInfo input) {
			return checkAcces(input,System.DateTime.Now);
		}
		
		/// <summary>
		/// Every failure ends up in result.codeRetour. An AccesException keeps its own code, and
		/// any other exception gives codeAcces.Autre_Refus. Callers never receive an exception.
		/// </summary>
		public CheckAccesInfos checkAcces(SendCheckAccesInfo input, DateTime dateTime) {
			CheckAccesInfos result=new CheckAccesInfos(input);
			try {
				// A new CheckAcces is made per call, so apart from the module flags nothing
				// carries over between calls.
				CheckAcces obj=new CheckAcces(getDataConnection());
				obj.NotCheckAcces=_NotCheckAcces;
				obj.NotCheckDroit=_NotCheckDroit;
				obj.NotCheckResaObligatoire=_NotCheckResaObligatoire;
				obj.isManualPassage=input.isManuel;
				obj.nombre=input.NPhotos;

				obj.SetJourHeure(dateTime);


				// A non-empty forgotten-badge password is checked first. A failure throws and is
				// turned into a return code below. On success the badge is no longer treated as a
				// full number.
				if (input.badgeOubliPass!="") {
					CheckAcces.checkBadgeOubli(input.badge,input.badgeOubliPass,input.userId);
					input.isFullBadgeNum=false;
				}

				// A positive userId takes priority, and the badge is used only when no user is
				// given.
				if (input.userId > 0)
					obj.CheckIndiv(input.userId,input.readerId);
				else
					obj.CheckBadge(input.badge,input.readerId,input.isFullBadgeNum);
					
				// The passage is stored only when CheckAcces decides it should be. The
				// forgotten-badge record is written after that step.
				if (obj.doSavePassage())
					obj.CreatePassage();
				
				if (input.badgeOubliPass!="") {
					obj.insertNewPassageBadgeOubli();
				}

				// Copies codes and individual data before the counts are added, and may toggle the
				// bypass flags.
				SetResultFromAccesObj(obj, result);

				// recupere le nombre de passage.
				if (obj.service==Service.C_Restauration || obj.service==Service.C_Reservation) {
					// Counts are filled only for restaurant and reservation. For reservation the
					// count day is the reserved day when access is granted. Otherwise it is the
					// day from ReservationControl, falling back to now if that lookup throws.
					CountPassage cp;
					if  (obj.service==Service.C_Restauration)
						cp=getCountPassage(input.readerId);
					else 
					{
						DateTime jour=System.DateTime.Now;
						if  (obj.codeRetour==codeAcces.Passage_Autorise) 
						{
							jour=obj.resaInfos.jourReserved;
						} 
						else 
						{
							try {
								jour=ReservationControl.getJourRepasResa(getDataConnection()).jour;  
							} catch {
								jour=System.DateTime.Now;
							}
						}
						cp=getCountPassage(obj.service, input.readerId, jour);
					}
					// Both counts are -1 when counting failed.
					result.countPassageOnReader=cp.countPassageOnReader;
					result.countPassageOnService=cp.countPassageOnService;
				}
			}
			catch (AccesException ex) {
				// Keeps the exception's code and replaces the message only when the exception
				// carries text.
				result.codeRetour=ex.Code;
				if  (ex.info!="")
					result.message=ex.info;
			}
			catch (Exception ex) {
				result.message = ex.Message;
				result.codeRetour=codeAcces.Autre_Refus;
			}
			return result;
		}

		/// <summary>
		/// Unlike checkAcces, any non-zero userId selects the individual path, so a negative id is
		/// also looked up by id. Exceptions from the lookup reach the caller.
		/// </summary>
		public IndivInfoSolde getIndivInfoSolde(SendCheckAccesInfo infos)
		{
			IndivInfoSolde ja;

			CheckAcces obj=new CheckAcces(getDataConnection());
			if (infos.userId != 0)
				ja = obj.getSoldesIndividuID(infos.userId.ToString(), infos.readerId);
			else 
				ja = obj.getSoldesIndividuBadge(infos.badge,infos.isFullBadgeNum,infos.readerId);
			// Adds the number of pending pre-encashments, or -1 if that count failed.
			ja.NPreEncaissement=getNPreEncaissement();
			return ja;
		}


		/// <summary>
		/// Same forgotten-badge handling as checkAcces, then the balance message and, when access
		/// is granted, the reservations from the requested day onward.
		/// </summary>
		public IndividuResaInfos getIndividuResaInfos(SendCheckAccesInfo input)
		{
			IndividuResaInfos result= new IndividuResaInfos();
			result.individuInfos=new IndivInfoBase();
			try {
				if (input.badgeOubliPass!="") {
					CheckAcces.checkBadgeOubli(input.badge,input.badgeOubliPass,input.userId);
					input.isFullBadgeNum=false;
				}
				IndivInfoSolde ia=getIndivInfoSolde(input);

				result.individuInfos.clone(ia);
				result.codeRetour = ia.codeRetour;
				
				// The balance text appears only when the general display is on, the individual is
				// known and not on a flat rate, and the restaurant ticket balance is prepaid.
				if ((ReaderBase.displaySoldeGeneral) && ia.ID!=0 && !ia.isForfait)
				{
					SoldeService ss=ia.soldeService(Service.C_Restauration, (int)FORFAIT_OR_TICKET.ticket);
					if ((ss!=null)&& (ss.prepaiement))
						result.individuInfos.message="Solde : "+DMIConvert.currencyToString(ss.solde)+ " €";
				}

				if (result.codeRetour== codeAcces.Passage_Autorise) {
					// Lists passages with a meal date on or after the input day that were not
					// refused or were forced, one ResaInfos per row, marked as already saved.
					DataTable dr=Select("select * from passage p where p.DATE_REPAS_RESA >= "+DMIFirebird.ToSQLJour(input.dateTime)+" and p.individu="+ia.ID+" and (refus=0 or forced=1)");
					foreach (DataRow row in dr.Rows) {
						ResaInfos rs=new ResaInfos();
						rs.codeRetour=codeAcces.Passage_Autorise;
						rs.enregistrer=true;
						rs.id_ocs=(int)row["id"];
						rs.jourOfResa=(DateTime)row["jour"];
						rs.jourReserved=(DateTime)row["DATE_REPAS_RESA"];
						rs.individu=ia.ID;
						result.resas.Add(rs);
					}
				}
			}
			catch (AccesException ex) {
				// Unlike checkAcces, no message is copied here.
				result.codeRetour=ex.Code;
			}
			catch {
				result.codeRetour=codeAcces.Autre_Refus;
			}
			return result;
		}

		/// <summary>
		/// Deletes entries flagged doDelete, saves entries not yet saved, and returns the same
		/// object. Errors are only logged.
		/// </summary>
		public IndividuResaInfos saveIndividuResa(IndividuResaInfos individuResas)
		{
			try {
				bool doRefresh=false;
				ArrayList resasSupprimees=new ArrayList();
				foreach (ResaInfos ri in individuResas.resas) {
					// Entries without an individual take the one from individuInfos.
					if (ri.individu==0)
						ri.individu=individuResas.individuInfos.ID;
					if (ri.doDelete) {
						ReservationControl rc=new ReservationControl(getDataConnection());
						try {
							// DMIFirebird.dateO stands for no known deadline. If getFinResa
							// throws, it stays and deletion is allowed.
							DateTime fin=DMIFirebird.dateO;
							try {
								fin=rc.getFinResa(ri);
							} catch {}

							// A deadline already passed raises Resa_Fermee. That code is set on
							// the entry, which stays in the list.
							if (fin!=DMIFirebird.dateO)
								if (fin<DateTime.Now)
									throw new AccesException(codeAcces.Resa_Fermee);
							// Only deletions of a row with an amount ask for a balance refresh.
							if (deleteReservation(ri.id_ocs))
								doRefresh=true;
							resasSupprimees.Add(ri);
							DMIConsole.WriteLine("Réservation supprimée : "+ri.jourReserved.ToString("dddd dd MMMM"),DMIConsole.LogLevel.Trace);
						} catch (AccesException ex) {
							ri.codeRetour=ex.Code;
						}
					} else if (!ri.enregistrer) {
						CheckAcces.saveReservation(ri,getDataConnection());
						DMIConsole.WriteLine(ri.ToString(),DMIConsole.LogLevel.Trace);
						// Saving a paid reservation also asks for a refresh.
						if (ri.montant>0)
							doRefresh=true;
					}
				}
				// Removal happens after the loop because changing the list while it is enumerated
				// would throw.
				foreach (ResaInfos ri in resasSupprimees)
					individuResas.resas.Remove(ri);

				try {
					// The balance is recalculated only when something paid changed and a balance
					// message was already shown. Errors here are ignored.
					if (doRefresh)
						if ((individuResas.individuInfos.message!=string.Empty) )
						{
							PorteMonnaiesIndiv pmi=new PorteMonnaiesIndiv(getDataConnection());
							pmi.CalculSolde(individuResas.individuInfos.ID);
							individuResas.individuInfos.message="Solde : "+pmi.PMTicket.getSolde()+" €";
						}

				} catch {}
			}
			catch(Exception ex) {
				DMIConsole.WriteLine(ex.Message);
			}
			return individuResas;
		}



		/// <summary>
		/// Only reservations not yet consumed (no passage RESERVATION) are deleted. Returns true only if
		/// such a row had a non-zero amount, which is what triggers a balance refresh.
		/// </summary>
		public bool deleteReservation(long idpassage) {
			// Zero or a negative id does nothing and returns false.
			bool result=false;
			if (idpassage>0) {
				// The amount check runs before the delete because the row is gone afterwards.
				result=SelectInt("select count(id) from PASSAGE where  id= "+ idpassage.ToString() +" and passage is null and not exists (select 1 from PASSAGE p2 where p2.RESERVATION = PASSAGE.ID) and montant is not null and montant <> 0 ")>0;
				Exec("delete from passage where id= "+ idpassage.ToString()+" and passage is null and not exists (select 1 from PASSAGE p2 where p2.RESERVATION = PASSAGE.ID)");
			}
			return  result;
		}

		/// <summary>
		/// Cancels the earliest reservation from today onward that no passage references yet. Any
		/// error is reported as resa_not_found.
		/// </summary>
		public ResaDeletedInfos deleteNextResa(int userID, int readerID) 
		{
			ResaDeletedInfos result=new ResaDeletedInfos();
			try {
				DataTable dt=_dataConnection.Select("select p.id, p.DATE_REPAS_RESA, pm.sous_service from passage p "+
					" left join passage p2 on p2.reservation = p.id " +
					" join porte_monnaie pm on pm.id = p.porte_monnaie " +
					" where "+
					" p.DATE_REPAS_RESA >= CURRENT_DATE "+
					" and (p.refus = 0 or p.FORCED = 1) "+
					" and p.INDIVIDU = "+userID +
					" and p2.RESERVATION is null "+
					" order by p.DATE_REPAS_RESA ");
				// The query is ordered by meal date, so the first row is the earliest reservation.
				if (dt.Rows.Count>0 ) {
					// vérifier que l'on a le droit de supprimer la résa (délai refund)
					ReservationControl rc=new ReservationControl(getDataConnection());
					ResaInfos ri=new ResaInfos();
					ri.individu=userID;
					ri.jourOfResa=System.DateTime.Now;
					ri.lecteur=readerID;
					ri.jourReserved=(DateTime)dt.Rows[0]["DATE_REPAS_RESA"];
					try {
						// If the refund deadline is passed, this throws, and the method returns
						// resa_closed without deleting anything.
						rc.checkFinResaAtteind(ri);
					} catch (AccesException ex) {
						result.result=ResaDeletedInfos.Result.resa_closed;
						result.codeRetour=ex.Code;
						return result;
					}
					
					_dataConnection.Exec("delete from PASSAGE where id = "+dt.Rows[0]["id"].ToString());
					result.result=ResaDeletedInfos.Result.OK;
					result.date_repas_resa=(DateTime)dt.Rows[0]["DATE_REPAS_RESA"];
					result.codeRetour=codeAcces.Passage_Autorise;
					
					if (ReaderBase.displaySoldeGeneral) {
						try {
							CheckAcces  obj=new CheckAcces(getDataConnection());
							IndivInfoSolde ia=obj.getSoldesIndividuID(userID.ToString(), readerID);
							int si=0;
							// sous_service "2" or "1" picks that balance, and any other value uses
							// 0.
							if (dt.Rows[0]["sous_service"].ToString()=="2") 
								si=2;
							else if (dt.Rows[0]["sous_service"].ToString()=="1") 
								si=1;
							SoldeService ss=ia.soldeService(Service.C_Restauration, si);
							if (ss!=null) {
								result.soldeService=ss.solde;
								// The balance is shown when prepaid or when postpaid display is
								// enabled. Errors while reading it leave the deletion result
								// unchanged.
								result.displaySolde=ss.prepaiement || ReaderBase.displaySoldePostpaiementGeneral;
							}
						} catch {
				
						}
					}
				} else 
					result.result=ResaDeletedInfos.Result.resa_not_found;
			} catch {
				result.result=ResaDeletedInfos.Result.resa_not_found;
			}
			return result;
		}


		/// <summary>
		/// Returns a fixed individual with two reservations four and five days ahead, without
		/// reading the database.
		/// </summary>
		public IndividuResaInfos getIndividuResaInfos_TEST(SendCheckAccesInfo input)
		{
			IndividuResaInfos result= new IndividuResaInfos();
			
			result.codeRetour=codeAcces.Passage_Autorise;
			result.individuInfos=new IndivInfoBase();
			result.individuInfos.NomPrenom="Jean Martin";
			result.individuInfos.ID=10256;
			
			result.individuInfos.IsEleve=true;
			
			ResaInfos r=new ResaInfos();
			r.codeRetour=codeAcces.Passage_Autorise;
			r.id_ocs=256;
			r.jourOfResa=System.DateTime.Now.AddDays(1);
			r.jourReserved=System.DateTime.Now.AddDays(4);
			r.individu=10256;
			result.resas.Add(r);

			r=new ResaInfos();
			r.codeRetour=codeAcces.Passage_Autorise;
			r.id_ocs=257;
			r.jourOfResa=System.DateTime.Now.AddDays(1);
			r.jourReserved=System.DateTime.Now.AddDays(5);
			r.individu=10256;
			result.resas.Add(r);

			return result;
		}
		#endregion

		#region implémentation de ClientClientAccesInterface

		/// <summary>
		/// Returns -1 instead of throwing when the query fails.
		/// </summary>
		public int getNPreEncaissement()
		{
			try {
				return getDataConnection().SelectInt("select count(*) from PRE_ENCAISSEMENT where DATE_TRAITEMENT is null");
			} catch {
				return -1;
			}
		}


		/// <summary>
		/// The id comes from the PRE_ENCAISSEMENT generator and the date from the server clock. Any
		/// failure returns false.
		/// </summary>
		public bool savePreEncaissement(Encaissement enc)
		{
			try {
				getDataConnection().Exec("insert into PRE_ENCAISSEMENT (ID,INDIVIDU,DATE_PRE,MONTANT,SERVICE,SOUS_SERVICE) values (GEN_ID(PRE_ENCAISSEMENT,1),"+
					enc.individu+",current_timestamp,"+
					DMIFirebird.ToSqlDecimal(enc.montant)+","+
					((int)enc.service)+","+
					enc.sous_service+")");
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Returns only the return code of the full savePassageDone.
		/// </summary>
		public codeAcces savePassageDone(PassageInfos infos, bool waitReponse)
		{
			return savePassageDone(infos).codeRetour;
		}


		/// <summary>
		/// Records a passage that already took place. Every check is switched off and access is
		/// forced, so CreatePassage always runs unless the lookup throws. A badge longer than 6
		/// characters is treated as a full number.
		/// </summary>
		public CheckAccesInfos savePassageDone(PassageInfos infos)
		{
			CheckAccesInfos result=new CheckAccesInfos(infos);
			try {
				CheckAcces obj=new CheckAcces(getDataConnection());
				obj.NotCheckAcces=true;
				obj.NotCheckDroit=true;
				obj.NotCheckResaObligatoire=true;
				obj.forceAccessAllowed=true;
				obj.isManualPassage=infos.isManuel;
				obj.SetJourHeure(infos.jourHeure);
				obj.nombre=infos.count;
				if (infos.userID > 0)
					obj.CheckIndiv(infos.userID,infos.readerID);
				else
					obj.CheckBadge(infos.badge,infos.readerID,  (bool)DMIFunctions.IfThen(infos.badge.Length > 6,true,false));
					
				obj.CreatePassage();
				SetResultFromAccesObj(obj, result);

				// recupere le nombre de passage.
				if (obj.service==Service.C_Restauration) {
					CountPassage cp=getCountPassage(result.inputInfos.readerId);
					result.countPassageOnReader=cp.countPassageOnReader;
					result.countPassageOnService=cp.countPassageOnService;
				}
			}
			catch (AccesException ex) {
				result.codeRetour=ex.Code;
				if  (ex.info!="")
					result.message=ex.info;
			}
			catch (Exception ex) {
				result.message = ex.Message;
				result.codeRetour=codeAcces.Autre_Refus;
			}
			return result;
		}

		public byte[] getPhoto(int individuID)
		{
			return DataOCSLoader.GetPhoto(getDataConnectionPhoto(), individuID);
		}
		
		/// <summary>
		/// Each TOUCHPANEL_PARAMS option that cannot be read keeps its default. The photo date is
		/// looked up per individual only when asked for, and lookup errors are ignored.
		/// </summary>
		public ListIndividuInfo getListIndividus(bool withHavePhotoInfo, ProgressDelegate progress)
		{
			IndivInfo.GetListIndivParams ilp=new IndivInfo.GetListIndivParams();
			try {
				ilp.commensaux=getDataConnection().SelectInt("select LIST_INDIVIDU_ADD_COMMENSAUX from TOUCHPANEL_PARAMS" )==1;
				ilp.individuWithoutBadge=getDataConnection().SelectInt("select LIST_INDIVIDU_ADD_NO_BADGE from TOUCHPANEL_PARAMS" )==1;
				try {
				ilp.tempo=getDataConnection().SelectInt("select LIST_INDIVIDU_ADD_TEMPO from TOUCHPANEL_PARAMS" )==1;
				} catch {}
				try {
					ilp.otherWhereClause=getDataConnection().SelectValue("select LIST_INDIVIDU_WHERE from TOUCHPANEL_PARAMS" ).ToString();
				} catch {}
			} catch {}

			IndivInfo[] tr=IndivInfo.LoadListIndiv(getDataConnection(),ilp);
			ListIndividuInfo a=new ListIndividuInfo();
			foreach (IndivInfo ii in tr) {
				if ((ii.ID==22726) || (ii.ID==24932))
					System.Threading.Thread.Sleep(1);
				a.add(ii);
				if (withHavePhotoInfo)
				{
					try {
						ii.photoDate=DataOCSLoader.havePhoto(getDataConnectionPhoto(), ii.ID);
					} catch {}
				}
			}

			return a;
		}

		/// <summary>
		/// Records a refused passage for the individual and reader at the current time.
		/// </summary>
		public CheckAccesInfos forcerRefus(int indivID, int v_readerID)
		{
			CheckAccesInfos result=new CheckAccesInfos();
			try {
				CheckAcces obj=new CheckAcces(getDataConnection());
				obj.SetJourHeure(System.DateTime.Now);
				obj.forcerRefus(indivID, v_readerID);
				obj.CreatePassage();
				SetResultFromAccesObj(obj, result);
			}
			catch (AccesException ex) {
				result.codeRetour=ex.Code;
				if  (ex.info!="")
					result.message=ex.info;
			}
			catch (Exception ex) {
				result.message = ex.Message;
				result.codeRetour=codeAcces.Autre_Refus;
			}
			return result;
		}

		/// <summary>
		/// Returns null here.
		/// </summary>
		public virtual object getConfig(object v_currentconfig)
		{
			return null;
		}

		/// <summary>
		/// Restaurant count for the reader at the current time.
		/// </summary>
		public CountPassage getCountPassage(int v_readerID)
		{
			return getCountPassage(Service.C_Restauration, v_readerID, System.DateTime.Now);
		}

		/// <summary>
		/// Replaces any existing counter. A null list is what getCountPassage passes.
		/// </summary>
		public void initPassageCompteur(List<int> v_lecteursIDInCount)
		{
			_passageCompteur=new PassageCompteur(getDataConnection(), Service.C_Restauration,v_lecteursIDInCount);
		}

		/// <summary>
		/// On any error both counts are -1 and the message is logged.
		/// </summary>
		public CountPassage getCountPassage(Service service, int v_readerID,System.DateTime jour)
		{
			
			CountPassage result=new CountPassage();
			try {
				// The count always uses Service.C_Restauration with every reader, whatever service and
				// day are passed in.
				if (_passageCompteur==null)
					initPassageCompteur(null);
					PassageCompteurOnreaderList PCOReaderList=_passageCompteur.getCountPassage();
					result.countPassageOnReader=PCOReaderList.getCount(v_readerID);
					result.countPassageOnService=PCOReaderList.getCount();

			} catch (Exception ex) {
				result.countPassageOnReader=-1;
				result.countPassageOnService=-1;
				DMIConsole.WriteLine("Erreur sur le calcul du nombre de passage : "+ex.Message);
			}
			return result;
		}
		#endregion

		/// <summary>
		/// The message comes from ErrorMsg when set, otherwise the reader name for an allowed
		/// access. Technical badges flip a module bypass flag, which changes every later checkAcces
		/// call, and the message states the new setting.
		/// </summary>
		private void SetResultFromAccesObj(CheckAcces aa, CheckAccesInfos ca) 
		{
			ca.dateheureServeur=System.DateTime.Now;
			ca.codeRetour=aa.codeRetour;
			ca.service=aa.service;
			ca.messageLog=aa.ErrorMsg;
			if (aa.individu!=null) {
				if (aa.individu!=null)
					ca.individu= aa.individu;
				ca.soldeService=aa.SoldeService;

				ca.displaySolde=aa.displaySolde;
				ca.creditRepas=aa.CreditRepas;
				ca.alarmCreditRepas=aa.alarmCreditRepas;
				ca.montantRepas=aa.montantRepas;
				ca.finDroits=aa.FinDroits;
				ca.forceAccessAllowed=aa.forceAccessAllowed;

				if(aa.ErrorMsg!="")
					ca.message=aa.ErrorMsg;
				else if (aa.service==Service.C_Acces && aa.codeRetour==codeAcces.Passage_Autorise && aa.reader!=null) {
					ca.message=aa.reader.name;
				}

				if (aa.service==Service.C_Reservation && aa.resaInfos!=null) {
					ca.dateRepasResa=aa.resaInfos.jourReserved;
				}
			}
			// The service description is copied even when no individual was found.
			if  (aa.getPrestation()!=null)
				ca.prestationDes=aa.getPrestation().designation;

			// controle badge en mode maintenance (uniquement en mode client)
			if (aa.badge!=null) {
				ca.badge= aa.badge;
				if (aa.badge.Type == BadgeType.BadgeTechnique) {
					switch (aa.badge.Fonction) {
						case BadgeFonction.FB_CleControleAcces:
							_NotCheckAcces=!_NotCheckAcces;
							if (_NotCheckAcces)
								ca.message="Contrôle accès désactivé";
							else
								ca.message="Contrôle accès activé";
							break;
						case BadgeFonction.FB_CleControleDebit:
							_NotCheckDroit=!_NotCheckDroit;
							if (_NotCheckDroit)
								ca.message="Contrôle débit désactivé";
							else
								ca.message="Contrôle débit activé";
							break;
						case BadgeFonction.FB_CleControleReservation:
							_NotCheckResaObligatoire=!_NotCheckResaObligatoire;
							if (_NotCheckResaObligatoire)
								ca.message="Contrôle résa désactivé";
							else
								ca.message="Contrôle résa activé";
							break;
					}
				}
			}
		}


#region client read and write

		#region ClientAccesInterface
		/// <summary>
		/// With no remote link, these do nothing and testConnexion always returns true.
		/// </summary>
		private void connect()
		{
		}
		public void disconnect()
		{
		}
		public void quit()
		{
		}

		public void sendMessageToServeur(string msg)
		{
		}
		public bool testConnexion()
		{
			return true;
		}
#endregion 

		/// <summary>
		/// The file transfer calls always throw.
		/// </summary>
		public void sendFileToServeur(string path)
		{
			throw new Exception("Nom imlémenté");
		}
		public void loadFichiersBadgesFromServeur() {
			throw new Exception("Nom imlémenté");
		}
		public string loadFichierIndividuFromServeur() {
			throw new Exception("Nom imlémenté");
		}

		public bool loadMAJ() {
			throw new Exception("Nom imlémenté");
		}
		public bool loadFiles() {
			throw new Exception("Nom imlémenté");
		}
#endregion
	}
}
