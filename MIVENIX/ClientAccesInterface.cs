/*
 * Declares what an access client must provide: checking or forcing a refusal of access for a badge
 * read, fetching photos, configuration and individual lists, and saving passages. It also covers
 * reading and saving reservations, deleting the next one, and recording pre-payments. Further
 * members move badge, individual and update files or messages between client and server, and test,
 * close or quit the connection. Most results come back as info objects or codeAcces values.
 */
using System;
using DMI;

namespace MIVENIX
{
    public interface ClientAccesInterface
    {
        CheckAccesInfos checkAcces(SendCheckAccesInfo infos);
        byte[] getPhoto(int individuID);
        ListIndividuInfo getListIndividus(bool withHavePhotoInfo,ProgressDelegate progress);
        CheckAccesInfos forcerRefus(int indivID, int vLecteurID);
		object getConfig(object v_current_config);
        CountPassage getCountPassage(int v_readerID);
        codeAcces savePassageDone(PassageInfos v_passageInfos, bool waitReponse);
        IndivInfoSolde getIndivInfoSolde(SendCheckAccesInfo infos);
        IndividuResaInfos getIndividuResaInfos(SendCheckAccesInfo infos);
        IndividuResaInfos saveIndividuResa(IndividuResaInfos resaInfos);
        ResaDeletedInfos deleteNextResa(int userID, int readerID);
        bool savePreEncaissement(Encaissement _encaissement);
        void loadFichiersBadgesFromServeur();
        string loadFichierIndividuFromServeur();
        bool loadMAJ();
		bool loadFiles();
        void sendFileToServeur(String path);
        void sendMessageToServeur(String msg);


		bool testConnexion();
        void quit();
        void disconnect();
    }
}
