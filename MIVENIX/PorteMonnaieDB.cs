using System;

using DMI;

namespace MIVENIX
{
    public class PorteMonnaieDB
    {
        /// <summary>
        /// Finds the wallet, creating it if missing. Restaurant wallets are keyed by person,
        /// service, sous-service, quarter and year. Boisson wallets use person, service and year
        /// only. Any other service throws.
        /// </summary>
        public static int getPorteMonnaieID(DataConnectionOCS dataConnection, int IndividuId,
                                    int ServiceId, int SousServiceId, int Trimestre, int Annee)
        {
            
            string reqWhere;

            switch (ServiceId)
            { 
                case (int)Service.C_Restauration:
                    reqWhere= " Individu = " + IndividuId.ToString() +
                        " and Service = " + ServiceId.ToString() +
                        " and coalesce(Sous_Service, 0) = " + SousServiceId.ToString() +
                        " and coalesce(trimestre, 0)=" + Trimestre.ToString() +
                        " and coalesce(Annee, 0)=" + Annee.ToString();
                    break;
                case (int)Service.C_boisson:
                    reqWhere = " Individu = " + IndividuId.ToString() +
                        " and Service = " + ServiceId.ToString() +
                        " and coalesce(Annee, 0)=" + Annee.ToString();
                    SousServiceId=0;
                    Trimestre=0;
                    break;
                default:
                    throw new Exception("Service non traité");
                    

            }
            

            // A null result means no wallet exists yet, so one is inserted.
            object o=  dataConnection.SelectValue(@"select id from PORTE_MONNAIE where " + reqWhere);
            if (o != null)
                return (int)o;
            else
            {
                // The id comes from the porte_monnaie generator. It is cast to int on return.
                long portemonnaieid = dataConnection.getID("porte_monnaie");

                // New wallets start with PREPAIEMENT = 1 and RESPECT_REGIME = 1. Zero
                // sous-service, quarter and year go through NullIfZero, and the search above
                // reads such a NULL as 0.
                dataConnection.Exec(@" insert into PORTE_MONNAIE (id,individu,service,sous_service,trimestre,annee,PREPAIEMENT,RESPECT_REGIME)
                        values (" + portemonnaieid.ToString() + "," + IndividuId.ToString() + "," 
                                + ServiceId.ToString()  + "," +
                                  DMIFirebird.NullIfZero( SousServiceId) + "," +
                                  DMIFirebird.NullIfZero(Trimestre) + "," +
                                  DMIFirebird.NullIfZero(Annee) + "," +
                                              " 1,1)");

                return (int)portemonnaieid;
            }
        }
    }


}
