using System;
using MIVENIX;

namespace HandKeyControl
{
    /// <summary>
    /// The access check of a hand or a badge presented at a hand reader, over MIVENIX CheckAcces
    /// run as CheckAccesModule.checkAcces runs it: a new check each time, SetJourHeure, CheckBadge,
    /// and the passage recorded when doSavePassage says so. The result is left in CodeRetour and
    /// _userInfos until the next check.
    /// </summary>
    public class CheckAccesHandkey
    {
        private DataConnectionOCS _dataConnection;
        private bool _NotCheckAcces = false;
        private bool _NotCheckDroit = false;
        private string _message = "";

        public codeAcces CodeRetour = codeAcces.NotDefined;
        public UserInfos _userInfos = new UserInfos();

        public CheckAccesHandkey(DataConnectionOCS v_dataConnection)
        {
            _dataConnection = v_dataConnection;
        }

        public bool NotCheckAcces
        {
            set
            {
                _NotCheckAcces = value;
            }
        }

        public bool NotCheckDroit
        {
            set
            {
                _NotCheckDroit = value;
            }
        }

        /// <summary>
        /// num is the badge read, or for a hand the user number (the individual's badge number),
        /// at the time when. Failures end up in CodeRetour; nothing is thrown.
        /// </summary>
        public void CheckPass(string num, int lecteurID, bool isBadge, DateTime when)
        {
            Check(num, lecteurID, isBadge, when, false);
        }

        /// <summary>With done, the pass already happened: it is recorded with every check off, as CheckAccesModule.savePassageDone does.</summary>
        private void Check(string num, int lecteurID, bool isBadge, DateTime when, bool done)
        {
            _userInfos = new UserInfos();
            _userInfos._IDRead = num;
            _message = "";
            try
            {
                CheckAcces obj = new CheckAcces(_dataConnection);
                obj.NotCheckAcces = _NotCheckAcces || done;
                obj.NotCheckDroit = _NotCheckDroit || done;
                obj.NotCheckResaObligatoire = done;
                obj.SetJourHeure(when);
                obj.CheckBadge(num, lecteurID, isBadge);
                if (obj.doSavePassage())
                    obj.CreatePassage();
                CodeRetour = obj.codeRetour;
                _message = obj.ErrorMsg;
                if (obj.individu != null)
                {
                    _userInfos.NomPrenom = obj.individu.NomPrenom;
                    _userInfos.solde = (float)obj.SoldeService;
                    _userInfos.creditRepas = obj.CreditRepas;
                    _userInfos.IsForfait = obj.IsForfait() ? 1 : 0;
                }
            }
            catch (AccesException ex)
            {
                CodeRetour = ex.Code;
                _message = ex.info;
            }
            catch (Exception ex)
            {
                CodeRetour = codeAcces.Autre_Refus;
                _message = ex.Message;
            }
        }

        /// <summary>A hand pass the reader kept in its datalog, booked at the time it happened.</summary>
        public void SavePassageDone(string num, DateTime datalogTime, int lecteurID)
        {
            Check(num, lecteurID, false, datalogTime, true);
        }

        public string GetMessage()
        {
            if (_message != "")
                return codeAccesStr.toString(CodeRetour) + " (" + _message + ")";
            return codeAccesStr.toString(CodeRetour);
        }
    }
}
