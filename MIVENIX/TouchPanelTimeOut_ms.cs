/*
 * Groups timeout constants, in milliseconds by the class name. Serial links and bulk transfers get
 * long limits: one photo takes 10000 over IP but 120000 over serial, and updates and individual
 * lists also get 120000. IP acknowledgements and connection tests stay near 1000 to 1500.
 */
using MIVENIX;

namespace MIVENIX
{
    public static class TouchPanelTimeOut_ms
    {
        public const int
			 test_connexion = 1500,
			receive = 2000,
			receive_serial = 5000,
			send_serial = 3000,
			receive_ack_IP = 1000,
			receive_ack_serial = 2000,
			receive_OnePhoto = 10000,
			receive_OnePhoto_serial = 120000,
			receive_MAJ = 120000,
			receive_listIndividu_tcp = 120000,
		
        // timeouts pour l'envoi d'un badge
        receive_command_getReponse = 2000,
            receive_command_getReponse_listIndividu = 60000,

		checkAcces = 10000,
		checkAccesMinValue=4000
		,getConfigTimeOut=4000,
		shortDatabaseRequete=4000;

	}
}
